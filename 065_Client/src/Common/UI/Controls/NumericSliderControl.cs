namespace Client.Common.UI.Controls
{
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// A whole-number slider (e.g. the hysteresis of a trigger) that shows its number while it is dragged.
    /// </summary>
    public class NumericSliderControl : Slider
    {
        public NumericSliderControl()
        {
            IsSnapToTickEnabled = true;
            TickFrequency = 1;
            AutoToolTipPlacement = AutoToolTipPlacement.TopLeft;
        }
    }
}
