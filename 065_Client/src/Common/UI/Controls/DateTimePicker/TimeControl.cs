namespace Client.Common.UI.Controls.DateTimePicker
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// A time of day, typed as text (the selected value).
    /// </summary>
    public class TimeControl : UserControl
    {
        public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register(
            nameof(SelectedValue),
            typeof(string),
            typeof(TimeControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public TimeControl()
        {
            var textBox = new TextBox();
            textBox.SetBinding(TextBox.TextProperty, new Binding(nameof(SelectedValue)) { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            Content = textBox;
        }

        public string SelectedValue
        {
            get => (string)GetValue(SelectedValueProperty);
            set => SetValue(SelectedValueProperty, value);
        }
    }
}
