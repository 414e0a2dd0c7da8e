// Stand-in for the ColorPickerDialog of the ColorPicker sample in Microsoft's WPF SDK,
// which no registry serves: red, green and blue sliders, a swatch, OK and Cancel.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Microsoft.Samples.CustomControls
{
    /// <summary>
    /// dialog in which the user picks a color
    /// </summary>
    public class ColorPickerDialog : Window
    {
        private Border _swatch = new Border();
        private Slider _red;
        private Slider _green;
        private Slider _blue;

        public ColorPickerDialog()
        {
            StackPanel panel = new StackPanel();
            panel.Margin = new Thickness(8);
            _swatch.Height = 40;
            _swatch.Background = Brushes.Black;
            panel.Children.Add(_swatch);
            _red = AddSlider(panel, "red");
            _green = AddSlider(panel, "green");
            _blue = AddSlider(panel, "blue");

            Button okButton = new Button();
            okButton.Content = "OK";
            okButton.IsDefault = true;
            okButton.Click += delegate { this.DialogResult = true; };
            Button cancelButton = new Button();
            cancelButton.Content = "Cancel";
            cancelButton.IsCancel = true;
            panel.Children.Add(okButton);
            panel.Children.Add(cancelButton);

            this.Title = "Select a Color";
            this.Width = 280;
            this.SizeToContent = SizeToContent.Height;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.Content = panel;
        }

        /// <summary>
        /// add a labelled slider for one color channel
        /// </summary>
        private Slider AddSlider(Panel panel, string name)
        {
            Slider slider = new Slider();
            slider.Maximum = 255;
            slider.TickFrequency = 1;
            slider.IsSnapToTickEnabled = true;
            slider.ValueChanged += delegate { _swatch.Background = new SolidColorBrush(this.SelectedColor); };
            panel.Children.Add(new Label { Content = name });
            panel.Children.Add(slider);
            return slider;
        }

        /// <summary>
        /// the color the dialog opens with
        /// </summary>
        public Color StartingColor
        {
            set
            {
                _red.Value = value.R;
                _green.Value = value.G;
                _blue.Value = value.B;
            }
        }

        /// <summary>
        /// the color the user picked
        /// </summary>
        public Color SelectedColor
        {
            get { return Color.FromRgb((byte)_red.Value, (byte)_green.Value, (byte)_blue.Value); }
        }
    }
}
