using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Timers;

namespace WpfApplication1
{
    /// <summary>
    /// canvas that draws a spirograph, either at once or animated
    /// </summary>
    public class GraphContext : Canvas
    {
        private delegate void AnimationDelegate();
        private List<Points> _points;
        private Spirograph _graph;
        private Point _firstPoint;
        private bool _changed;
        /// <summary>
        /// Read on the timer thread and advanced on the UI thread, hence volatile.
        /// </summary>
        private volatile int _animations;
        private Timer _timer;
        private DrawingContext _context;
        private Ellipse _fixedCircle;
        private Ellipse _movingCircle;
        private Ellipse _pen;
        private Line _spoke;

        /// <summary>
        /// event handler that is called when the timer expires
        /// </summary>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Elapsed runs on a thread-pool thread, so each step is queued onto the dispatcher
                // rather than touching the canvas here.
                AnimationDelegate animationDelegate = new AnimationDelegate(AnimateGraphThreaded);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, animationDelegate);

                // This reads the counter before the queued steps have run, so extra ticks can
                // queue indices past the end; AnimateGraphThreaded ignores those. After the last
                // index the timer stops and the closing segment back to _firstPoint is queued.
                if (_animations >= (_points.Count - 1))
                {
                    _timer.Stop();
                    AnimationDelegate animationGapDelegate = new AnimationDelegate(AnimateGraphGapThreaded);                    
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, animationGapDelegate);
                }
            }
            catch (System.Reflection.TargetInvocationException) { }
        }

        /// <summary>
        /// this function will set the points that define the graph
        /// </summary>
        internal void SetGraph(Spirograph graph)
        {
            // Stop first so no tick indexes into the list that is replaced below.
            if (_timer != null) { _timer.Stop(); }
            this.Children.Remove(_fixedCircle);
            this.Children.Remove(_movingCircle);
            this.Children.Remove(_pen);
            this.Children.Remove(_spoke);
            // Dropped so the next animation recreates the circles with the new radii.
            _fixedCircle = null;
            _movingCircle = null;
            _pen = null;
            _spoke = null;
            // Tells the next OnRender to rebuild the children.
            _changed = true;
            _graph = graph;
            _points = _graph.GetPoints();
            // The first entry's FromPoint is the unset previous point at (0,0), so it is dropped
            // and its ToPoint kept as the end of the closing segment. On an empty list _firstPoint
            // keeps its old value and Draw draws nothing.
            if (_points.Count > 0)
            {
                _firstPoint = _points[0].ToPoint;
                _points.RemoveAt(0);
            }
            this.InvalidateVisual();
        }

        /// <summary>
        /// draw the points onto the canvas
        /// </summary>
        private void Draw(DrawingContext drawingContext)
        {
            // Removes the previous image or lines; the fixed circle is nulled so it is re-added
            // after the clear.
            this.Children.Clear();
            _fixedCircle = null;

            // Null before the first SetGraph and empty when Revolutions is 0; DrawStaticGraph
            // indexes the last entry, so it needs at least one.
            if (_points != null && _points.Count > 0)
            {
                switch (this.DrawingMode)
                {
                    case DrawingMode.ImageOnly:
                        DrawStaticGraph(drawingContext);
                        break;
                    // Both animated modes use the same timer; whether circles are drawn is decided
                    // per segment in InsertAnimatedPoint.
                    case DrawingMode.AnimateImage:
                        AnimateGraph(drawingContext);
                        break;
                    case DrawingMode.AnimateImageAndCircles:
                        AnimateGraph(drawingContext);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds one frozen image of every segment plus the closing segment.
        /// </summary>
        private void DrawStaticGraph(DrawingContext drawingContext)
        {
            PathGeometry pathGeometry = new PathGeometry();

            // create pathfigures for all the points connecting them with lines
            foreach (Points pointXY in _points)
            {
                PathFigure pathFigure = new PathFigure();
                pathFigure.StartPoint = pointXY.FromPoint;
                pathFigure.Segments.Add(new LineSegment(pointXY.ToPoint, true));
                pathGeometry.Figures.Add(pathFigure);
            }

            // close the figure
            PathFigure pathFigure2 = new PathFigure();
            // Closing segment from the last stored pair back to _firstPoint.
            pathFigure2.StartPoint = _points[_points.Count - 1].FromPoint;
            pathFigure2.Segments.Add(new LineSegment(_firstPoint, true));
            pathGeometry.Figures.Add(pathFigure2);

            // add the geometry to the drawing
            GeometryDrawing drawing = new GeometryDrawing(this.Pen.Brush, this.Pen, pathGeometry);
            DrawingGroup group = new DrawingGroup();
            group.Children.Add(drawing);
            // Clipping to the canvas keeps parts outside it from enlarging the image.
            group.ClipGeometry = new RectangleGeometry(new Rect(0, 0, this.ActualWidth, this.ActualHeight));

            // tessellation softening effect
            BlurBitmapEffect blurEffect = new BlurBitmapEffect();
            blurEffect.Radius = Softness;
            group.BitmapEffect = blurEffect;

            // create image
            DrawingImage pathDrawingImage = new DrawingImage(group);
            pathDrawingImage.Freeze();

            Image pathImage = new Image();
            pathImage.Source = pathDrawingImage;
            pathImage.Stretch = Stretch.None;
            // The image is as large as the clipped drawing's bounds, not the canvas, so it is
            // centered with half-size margins: a canvas 600 wide and a drawing 400 wide give left
            // 100.
            double left = (this.ActualWidth / 2) - (pathDrawingImage.Width / 2);
            double top = (this.ActualHeight / 2) - (pathDrawingImage.Height / 2);
            pathImage.Margin = new Thickness(left, top, 1, 1);
            this.Children.Add(pathImage);            
        }

        /// <summary>
        /// this will insert one point into the animated graph
        /// </summary>
        /// <param name="pointXY">the point to add</param>
        private void InsertAnimatedPoint(Points pointXY)
        {
            // create the graph
            Line line = new Line();
            line.X1 = pointXY.FromPoint.X;
            line.Y1 = pointXY.FromPoint.Y;
            line.X2 = pointXY.ToPoint.X;
            line.Y2 = pointXY.ToPoint.Y;
            BlurBitmapEffect blurEffect = new BlurBitmapEffect();
            blurEffect.Radius = Softness;
            line.Stroke = this.Pen.Brush;
            line.StrokeThickness = this.Pen.Thickness;
            line.BitmapEffect = blurEffect;
            // Index 0 keeps the curve beneath the circles and pen, which are appended at the end.
            this.Children.Insert(0, line);

            // are the circles shown
            if (this.DrawingMode == DrawingMode.AnimateImageAndCircles && _context != null)
            {                
                // draw the fixed circle
                DrawFixedCircle();

                // draw the moving circle
                DrawMovingCircle(pointXY);

                // draw the pen
                DrawPen(pointXY);

                // draw the spoke
                DrawSpoke(pointXY);
            }
        }

        /// <summary>
        /// this will draw the fixed circle
        /// </summary>
        private void DrawFixedCircle()
        {            
            // The fixed circle never moves, so it is created once per rebuild.
            if (_fixedCircle == null)
            {
                // create the circle
                _fixedCircle = new Ellipse();
                // Diameter is twice InnerRadius and the margin centers it on the canvas: canvas
                // 600x400 and radius 100 give margin (200, 100).
                _fixedCircle.Width = _graph.InnerRadius * 2;
                _fixedCircle.Height = _graph.InnerRadius * 2;
                _fixedCircle.Stroke = new SolidColorBrush(Colors.White);
                _fixedCircle.StrokeThickness = 1;

                // add a move location
                double left = (this.ActualWidth / 2) - _graph.InnerRadius;
                double top = (this.ActualHeight / 2) - _graph.InnerRadius;
                _fixedCircle.Margin = new Thickness(left, top, 1, 1);

                // insert circle on the canvas
                this.Children.Add(_fixedCircle);
            }
        }

        /// <summary>
        /// this will draw the moving circle
        /// </summary>
        private void DrawMovingCircle(Points pointXY)
        {
            // remove the old circle
            if (_movingCircle != null) { this.Children.Remove(_movingCircle); }

            // create a new circle
            _movingCircle = new Ellipse();
            // OuterRadius can be negative, and Width and Height reject negative values.
            _movingCircle.Width = Math.Abs(_graph.OuterRadius * 2);
            _movingCircle.Height = Math.Abs(_graph.OuterRadius * 2);
            _movingCircle.Stroke = new SolidColorBrush(Colors.White);
            _movingCircle.StrokeThickness = 1;
            
            // move it to where it belongs
            double left = pointXY.CenterX - (pointXY.Sign * _graph.OuterRadius);
            double top = pointXY.CenterY - (pointXY.Sign * _graph.OuterRadius);
            // Sign * OuterRadius is the absolute radius, so this puts the top-left corner at
            // center minus radius: center (300, 200), radius -40 gives (260, 160).
            _movingCircle.Margin = new Thickness(left, top, 1, 1);

            // insert circle on the canvas
            this.Children.Add(_movingCircle);
        }

        /// <summary>
        /// this will draw the pen
        /// </summary>
        private void DrawPen(Points pointXY)
        {
            // remove the old pen
            if (_pen != null) { this.Children.Remove(_pen); }

            // create a new circle
            _pen = new Ellipse();
            _pen.Width = 5;
            _pen.Height = 5;
            _pen.Fill = new SolidColorBrush(Colors.White);
            // A 5-pixel dot centered on the pen point by offsetting half its size.
            _pen.Margin = new Thickness(pointXY.ToPoint.X - 2.5, pointXY.ToPoint.Y - 2.5, 1, 1);

            // insert circle on the canvas
            this.Children.Add(_pen);
        }

        /// <summary>
        /// this will draw the spoke
        /// </summary>
        private void DrawSpoke(Points pointXY)
        {
            // remove the old spoke
            if (_spoke != null) { this.Children.Remove(_spoke); }

            // calculate the spoke start point
            double sign = pointXY.Sign;
            // With the flip, sign * OuterRadius has |OuterRadius| and the sign of Position, so the
            // spoke starts on the rim in the pen's direction: outer -40 and position -30 give an
            // offset of -40 along Phi, the same side as the pen at -30.
            if (pointXY.Position < 0) { sign *= -1; }
            double x = pointXY.CenterX + (sign * _graph.OuterRadius * Math.Cos(pointXY.Phi));
            double y = pointXY.CenterY - (sign * _graph.OuterRadius * Math.Sin(pointXY.Phi));            
            
            // create a new spoke
            _spoke = new Line();
            _spoke.Name = "spoke";
            _spoke.X1 = x;
            _spoke.Y1 = y;
            _spoke.X2 = pointXY.ToPoint.X;
            _spoke.Y2 = pointXY.ToPoint.Y;
            _spoke.Stroke = new SolidColorBrush(Colors.White);
            _spoke.StrokeThickness = 1;

            // insert spoke on the canvas
            this.Children.Insert(0, _spoke);
        }

        /// <summary>
        /// create a timer and animate the graph
        /// </summary>
        private void AnimateGraph(DrawingContext drawingContext)
        {
            // initialise the timer
            _context = drawingContext;
            // Reset on every rebuild, so a resize restarts the animation from the first segment.
            _animations = 0;
            // Disposing the old timer keeps two timers from advancing the shared counter.
            if (_timer != null) { _timer.Dispose(); }
            _timer = new Timer();
            _timer.Interval = this.Velocity;
            _timer.Elapsed += _timer_Elapsed;
            _timer.Start();
        }

        /// <summary>
        /// this will animate the graph 
        /// </summary>
        private void AnimateGraphThreaded()
        {
            try
            {
                // The counter advances only after the index is read; indices past the end from
                // late ticks are ignored.
                InsertAnimatedPoint(_points[_animations++]);
            }
            catch (ArgumentOutOfRangeException) { }
        }

        /// <summary>
        /// this will animate the graph 
        /// </summary>
        private void AnimateGraphGapThreaded()
        {
            try
            {
                // The closing segment has no circle state of its own, so it borrows the first
                // segment's.
                Points pointXY = new Points();
                pointXY.FromPoint = _points[_points.Count - 1].FromPoint;
                pointXY.ToPoint = _firstPoint;
                pointXY.CenterX = _points[0].CenterX;
                pointXY.CenterY = _points[0].CenterY;
                pointXY.Phi = _points[0].Phi;
                pointXY.Position = _points[0].Position;
                pointXY.Sign = _points[0].Sign;
                InsertAnimatedPoint(pointXY);
            }
            catch (ArgumentOutOfRangeException) { }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // OnRender runs for many reasons; rebuilding only when the flag is set keeps it from
            // restarting the animation on every pass.
            if (_changed)
            {
                _changed = false;
                Draw(drawingContext);
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // All positions come from ActualWidth and ActualHeight, so a new size requires a
            // rebuild.
            _changed = true;
            this.InvalidateVisual();
        }

        /// <summary>
        /// the softing value for the graph
        /// </summary>
        public double Softness { get; set; }

        /// <summary>
        /// the pen to draw with
        /// </summary>
        public Pen Pen { get; set; }

        /// <summary>
        /// the color of the pen
        /// </summary>
        public Brush Brush { get; set; }

        /// <summary>
        /// the drawing mode
        /// </summary>
        public DrawingMode DrawingMode { get; set; }

        /// <summary>
        /// the milliseconds to delay if animating
        /// </summary>
        public double Velocity { get; set; }
    }
    
    /// <summary>
    /// this is a http://en.wikipedia.org/wiki/Spirograph
    /// </summary>
    class Spirograph
    {
        private Epicycloid _graph;
        private Epicycloid _oldGraph;
        private double _xCenter;
        private double _yCenter;
        /// <summary>
        /// Steps per revolution.
        /// </summary>
        private double _quality = 270;

        /// <summary>
        /// this will create a spirograph
        /// </summary>
        /// <param name="canvasWidth">the width  of the drawing canvas</param>
        /// <param name="canvasHeight">the height of the drawing canvas</param>
        /// <param name="innerRadius">the inner circle radius</param>           
        /// <param name="outerRadius">the outer circle radius</param>
        /// <param name="position">the line position (end to start of the track - d)</param>
        internal Spirograph(double canvasWidth, double canvasHeight, double innerRadius, double outerRadius, double position)
        {
            // Rounded to int, so CanvasWidth / 2 below is integer division: 601 gives 300.
            this.CanvasWidth = (int)Math.Round(canvasWidth, 0);
            this.CanvasHeight = (int)Math.Round(canvasHeight, 0);
            // Truncated to int because Revolutions uses an integer gcd; _oldGraph only supplies
            // the previous point, which starts at (0,0).
            _graph = new Epicycloid((int)innerRadius, (int)outerRadius, (int)position);
            _oldGraph = new Epicycloid((int)innerRadius, (int)outerRadius, (int)position);
        }

        /// <summary>
        /// this will calculate the points to draw the graph. depending on the calculations and coordinate system used
        /// wpf use a different scheme that will need to convert the points so they would appear on the 2D plane
        /// </summary>
        /// <returns>a list of XY points to traverse [from,to] pair structure</returns>
        internal List<Points> GetPoints()
        {
            List<Points> points = new List<Points>();

            // i is incremented in the condition, so the body sees 1 through quality * revolutions
            // and yields that many entries, e.g. 270 * 5 = 1350; with 0 revolutions the list is
            // empty.
            for (int i = 0, revolutions = _graph.Revolutions; i++ < _quality * revolutions; )
            {
                // The last step uses Theta 0, the same angle as 2π times the revolutions, so the
                // curve ends exactly at the start angle.
                if (i == _quality * revolutions)
                {
                    _graph.Theta = 0;
                }
                else
                {
                    _graph.Theta = (2 * Math.PI) * i / _quality;
                }

                // Radii are doubles here, so no integer division: inner 60 and outer 20 make Phi
                // turn 4 times as fast as Theta.
                _graph.Phi = _graph.Theta * (1 + (_graph.InnerRadius / _graph.OuterRadius));
                // Y is subtracted because canvas y grows downward.
                _xCenter = CanvasWidth / 2 + (_graph.InnerRadius + _graph.OuterRadius + _graph.Sign) * Math.Cos(_graph.Theta);
                _yCenter = CanvasHeight / 2 - (_graph.InnerRadius + _graph.OuterRadius + _graph.Sign) * Math.Sin(_graph.Theta);

                _graph.PointX = _xCenter + _graph.Position * Math.Cos(_graph.Phi);
                _graph.PointY = _yCenter - _graph.Position * Math.Sin(_graph.Phi);

                Points pointXY = new Points();
                pointXY.ToPoint = new Point(_graph.PointX, _graph.PointY);
                pointXY.FromPoint = new Point(_oldGraph.PointX, _oldGraph.PointY);
                pointXY.Sign = _graph.Sign;
                pointXY.CenterX = _xCenter;
                pointXY.CenterY = _yCenter;
                pointXY.Phi = _graph.Phi;
                pointXY.Position = _graph.Position;
                points.Add(pointXY);

                // This step's point becomes the next step's FromPoint.
                _oldGraph.PointX = _graph.PointX;
                _oldGraph.PointY = _graph.PointY;
            }

            return points;
        }

        internal int CanvasWidth { get; set; }

        internal int CanvasHeight { get; set; }

        /// <summary>
        /// the steps per revolution, rounded to a whole number so that the curve closes
        /// </summary>
        internal double Quality
        {
            set { _quality = Math.Round(value, 0); }
        }

        internal double InnerRadius
        {
            get { return _graph.InnerRadius; }
        }

        internal double OuterRadius
        {
            get { return _graph.OuterRadius; }
        }
    }

    /// <summary>
    /// epicycloid class - http://en.wikipedia.org/wiki/Epicycloid
    /// 
    /// trivia : this code does not use 'normal' mathematical position values to draw the graph
    /// this is because the 2D canvas has a different coordinate key that's different
    /// to the normal mathematical XY-axis. the 2D XY-axis is from (-x,-y) to (x,y) so the 
    /// mathematical formula used will need to be converted to make sense to the 2D canvas.
    /// 
    /// </summary>
    class Epicycloid
    {
        private double _sign;
        private double _outerRadius;

        /// <summary>
        /// create the epicycloid from its radii and line position
        /// </summary>
        internal Epicycloid(double innerRadius, double outerRadius, double position)
        {
            this.OuterRadius = outerRadius;
            this.InnerRadius = innerRadius;
            this.Position = position;
            this.Theta = 0;
            this.Phi = 0;
        }

        internal double InnerRadius { get; set; }

        internal double OuterRadius
        {
            get
            {
                return _outerRadius;
            }

            set
            {
                _outerRadius = value;
                // Sign is derived on every OuterRadius assignment; setting Sign afterwards
                // overrides it.
                _sign = (_outerRadius < 0) ? -1 : 1;
            }
        }

        internal double Position { get; set; }

        internal double Theta { get; set; }

        internal double Phi { get; set; }

        internal double PointX { get; set; }

        internal double PointY { get; set; }

        internal double Sign
        {
            get
            {
                return _sign;
            }

            set
            {
                _sign = value;
            }
        }

        /// <summary>
        /// generate the number of revolutions based upon gcd(innerRadius,outerRadius)
        /// this will calculate how many spirals will be drawn to create the spirograph
        /// </summary>
        internal int Revolutions
        {
            get
            {
                // Sign * OuterRadius is |OuterRadius|: inner 60 and outer 25 give gcd 5 and 5
                // revolutions, inner 60 and outer -20 give 1. Outer 0 gives 0; inner and outer
                // both 0 make the divisor 0 and throw DivideByZeroException.
                return (int)(this.Sign * this.OuterRadius) / GreatestCommon((int)this.InnerRadius, (int)(this.Sign * this.OuterRadius));
            }
        }

        /// <summary>
        /// gcd(x,y)
        /// </summary>
        /// <param name="x">the innerRadius</param>
        /// <param name="y">the outerRadius</param>
        /// <returns>returns the last value of y</returns>
        private static int GreatestCommon(int x, int y)
        {
            // Euclid's algorithm; a zero y returns x.
            return (y == 0) ? x : GreatestCommon(y, x % y);
        }
    }
    
    /// <summary>
    /// One segment plus the rolling circle's center, angle and pen position at its end, used for
    /// the circles and spoke.
    /// </summary>
    class Points
    {
        internal Point ToPoint { get; set; }
        internal Point FromPoint { get; set; }
        internal double Sign { get; set; }
        internal double CenterX { get; set; }
        internal double CenterY { get; set; }
        internal double Position { get; set; }
        internal double Phi { get; set; }
    }
}
