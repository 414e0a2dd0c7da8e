/*
 * Reads the sliders and check boxes, builds a Spirograph from them and passes it to the
 * graphSurface canvas for drawing. DrawGraph runs on the draw button and on every window resize,
 * so a changed size re-centres the curve. The brush chosen in the color dialog is used by the next
 * DrawGraph call.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Samples.CustomControls;
using System.Windows.Media.Effects;
using System.Timers;
using System.Windows.Threading;

namespace WpfApplication1
{
    /// <summary>
    /// Interaction logic for GraphWindow.xaml
    /// </summary>
    public partial class GraphWindow : Window
    {
        private SolidColorBrush _brush = new SolidColorBrush(Colors.Red);
        
        public GraphWindow()
        {
            this.InitializeComponent();
        }

        private void DrawGraph()
        {
            graphSurface.Pen = new Pen(_brush, widthSlider.Value);

            Spirograph spirograph = new Spirograph(
                graphSurface.ActualWidth, 
                graphSurface.ActualHeight, 
                innerRadiusSlider.Value, 
                outerRadiusSlider.Value, 
                positionSlider.Value);
            spirograph.Quality = qualitySlider.Value;

            graphSurface.Softness = softnessSlider.Value;

            if (animateCheckBox.IsChecked.Value || showCirclesCheckBox.IsChecked.Value)
            {
                graphSurface.DrawingMode = (showCirclesCheckBox.IsChecked.Value) ? DrawingMode.AnimateImageAndCircles : DrawingMode.AnimateImage;
                // The timer interval in milliseconds falls as the slider rises, e.g. a value of 4
                // gives 100 / 4 = 25 ms per segment.
                graphSurface.Velocity = 100 / velocitySlider.Value;
            }
            else
            {
                graphSurface.DrawingMode = DrawingMode.ImageOnly;
            }

            // Must come after the surface properties are set, because the redraw it triggers reads
            // DrawingMode, Pen and Softness.
            graphSurface.SetGraph(spirograph);
        }

        private void drawButton_Click(object sender, RoutedEventArgs e)
        {
            DrawGraph();
        }

        private void colorButton_Click(object sender, RoutedEventArgs e)
        {
            ColorPickerDialog dlg = new ColorPickerDialog();
            dlg.StartingColor = _brush.Color;
            dlg.Owner = this;

            if (dlg.ShowDialog() == true)
            {
                _brush = new SolidColorBrush(dlg.SelectedColor);
                colorPanel.Background = _brush;
                colorPanel.InvalidateVisual();
            }
        }

        private void exitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void innerRadiusSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider can still be null while the window's XAML is loading.
            if (outerRadiusSlider != null)
            {
                // Lets the outer radius go negative but keeps its size below the inner radius,
                // e.g. inner 50 gives a minimum of -48.
                outerRadiusSlider.Minimum = (-1 * innerRadiusSlider.Value) + 2;
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The spirograph's centre comes from the surface's actual size, so it is rebuilt here.
            DrawGraph();
        }

        private void animateCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // The circles option is available only while animation is on.
            showCirclesCheckBox.IsEnabled = animateCheckBox.IsChecked.Value;
        }

        private void animateCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            showCirclesCheckBox.IsEnabled = animateCheckBox.IsChecked.Value;
        }
    }
}
