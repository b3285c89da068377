namespace Client.Common.UI.Controls
{
    using System.Windows;
    using Telvonex.UI.Controls.Numeric;

    /// <summary>
    /// The whole-number up/down box of the client's forms, with the alignment of its number.
    /// </summary>
    public class NumericUpDownControl : NumericUpDown
    {
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register(
            nameof(TextAlignment),
            typeof(TextAlignment),
            typeof(NumericUpDownControl),
            new PropertyMetadata(TextAlignment.Left));

        public TextAlignment TextAlignment
        {
            get => (TextAlignment)GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }
    }
}
