using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Controls
{
    /// <summary>
    /// The search box above the client's lists: raises TextChanged with the typed text, and FreeTextSearch tells
    /// whether an item's texts match it.
    /// </summary>
    public class SearchControl : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(SearchControl),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));

        public SearchControl()
        {
            var textBox = new TextBox();
            textBox.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding(nameof(Text))
            {
                Source = this,
                Mode = System.Windows.Data.BindingMode.TwoWay,
                UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged,
            });
            Content = textBox;
        }

        public event EventHandler<TextEventArgs> TextChanged;

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// True when the search text is empty, or when every word of it is found (case-insensitive) in one of the
        /// item's texts; null texts never match.
        /// </summary>
        public static bool FreeTextSearch(string searchText, params string[] texts)
        {
            if (string.IsNullOrWhiteSpace(searchText))
            {
                return true;
            }

            var words = searchText.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            return words.All(word => texts != null && texts.Any(text => text != null && text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0));
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (SearchControl)d;
            control.TextChanged?.Invoke(control, new TextEventArgs((string)e.NewValue ?? string.Empty));
        }
    }
}
