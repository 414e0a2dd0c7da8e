using System;
using System.Collections.Generic;
using System.Windows;
using Xunit;

namespace WpfApplication1.Tests
{
    /// <summary>
    /// the spirograph maths that GraphWindow.DrawGraph hands to GraphContext.SetGraph
    /// </summary>
    public class SpirographTests
    {
        /// <summary>
        /// draw: the moving circle rolls inside (outer radius &lt; 0) or outside the fixed one
        /// and the curve is closed at theta = 0 after all its revolutions
        /// </summary>
        [Theory]
        [InlineData(10, -19, 17, 19)]
        [InlineData(10, 4, 3, 2)]
        public void GetPointsDrawsTheClosedCurve(double inner, double outer, double position, int revolutions)
        {
            List<Points> points = new Spirograph(500, 400, inner, outer, position).GetPoints();

            // By default each revolution takes 270 steps, so 19 revolutions give 5130 segments.
            Assert.Equal(270 * revolutions, points.Count);
            for (int i = 1; i < points.Count; i++)
            {
                // Each segment starts where the previous one ended, so the curve is drawn without
                // gaps.
                Assert.Equal(points[i - 1].ToPoint, points[i].FromPoint);
            }

            double sign = Math.Sign(outer);
            // At theta = 0 the pen is at half the 500 width plus the radii, the sign and the
            // position: 250 + 10 - 19 - 1 + 17 = 257, at half the 400 height.
            Assert.Equal(new Point(250 + inner + outer + sign + position, 200), points[points.Count - 1].ToPoint);
        }

        /// <summary>
        /// draw: an outer radius slider between -1 and 1 is no circle, so there is no curve to draw
        /// </summary>
        [Fact]
        public void ZeroOuterRadiusGivesNoPoints()
        {
            Assert.Empty(new Spirograph(500, 400, 10, 0.5, 17).GetPoints());
        }

        /// <summary>
        /// line quality: the slider's value is rounded to whole steps per revolution
        /// </summary>
        [Fact]
        public void QualitySetsTheStepsPerRevolution()
        {
            Spirograph spirograph = new Spirograph(500, 400, 10, 4, 3);
            // 300.4 gives 300 steps per revolution, so 2 revolutions give 600 segments.
            spirograph.Quality = 300.4;
            List<Points> points = spirograph.GetPoints();

            Assert.Equal(300 * 2, points.Count);
            Assert.Equal(new Point(250 + 10 + 4 + 1 + 3, 200), points[points.Count - 1].ToPoint);
        }

        /// <summary>
        /// show circles: the pen sits at the line position from the moving circle's centre at the angle phi,
        /// and that centre goes round the canvas centre
        /// </summary>
        [Fact]
        public void PointsCarryTheMovingCircle()
        {
            foreach (Points pointXY in new Spirograph(500, 400, 10, -19, 17).GetPoints())
            {
                // Y is subtracted because WPF's y axis grows downward; the precision of 6 digits
                // absorbs floating-point error.
                Assert.Equal(pointXY.CenterX + (17 * Math.Cos(pointXY.Phi)), pointXY.ToPoint.X, 6);
                Assert.Equal(pointXY.CenterY - (17 * Math.Sin(pointXY.Phi)), pointXY.ToPoint.Y, 6);
                // The moving circle's centre stays the inner radius, 10, from the canvas centre
                // (250, 200).
                Assert.Equal(10, (new Point(pointXY.CenterX, pointXY.CenterY) - new Point(250, 200)).Length, 6);
                Assert.Equal(-1, pointXY.Sign);
                Assert.Equal(17, pointXY.Position);
            }
        }
    }
}
