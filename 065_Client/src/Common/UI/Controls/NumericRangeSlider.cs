namespace Client.Common.UI.Controls
{
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// A slider over a numeric range with its value shown beside it; Slider is the part the user moves
    /// (range, value and ticks are set on it).
    /// </summary>
    public class NumericRangeSlider : DockPanel
    {
        public NumericRangeSlider()
        {
            var valueText = new TextBlock { MinWidth = 30, Margin = new System.Windows.Thickness(8, 0, 0, 0) };
            SetDock(valueText, Dock.Right);
            Slider = new Slider { IsSnapToTickEnabled = true, TickFrequency = 1 };
            valueText.SetBinding(TextBlock.TextProperty, new Binding(nameof(System.Windows.Controls.Slider.Value)) { Source = Slider });

            Children.Add(valueText);
            Children.Add(Slider);
        }

        public Slider Slider { get; }
    }
}
