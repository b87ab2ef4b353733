using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ControlsExample
{
    /// <summary>
    /// Shows one AnalogGauge and one spinning ProgressWheel in a window.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var gauge = new AnalogGauge { Value = 70 };
            // Labels stand at TextRadius from the centre, inside the ticks at Scale.Radius 97.
            gauge.Scale.TextRadius = 75;
            gauge.RangeDefinitions.Add(new RangeDefinition { Min = 0.8, Max = 1, Stroke = Brushes.Red });
            gauge.Captions.Add(new GaugeCaption { Text = "km/h", Size = 14, Foreground = Brushes.Black, X = 85, Y = 140 });

            var wheel = new ProgressWheel { Width = 40, Height = 40, StylePreset = StylePresets.Firefox, Active = true };

            var panel = new StackPanel();
            panel.Children.Add(gauge);
            panel.Children.Add(wheel);

            var window = new Window { Title = "Controls example", Content = panel, SizeToContent = SizeToContent.WidthAndHeight };
            new Application().Run(window);
        }
    }
}
