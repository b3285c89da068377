namespace Telvonex.UI.Controls.Selection
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Editable combo box that shows only the items whose text contains what the user typed.
    /// </summary>
    public class FilterableComboBox : ComboBox
    {
        public static readonly DependencyProperty TextBoxStyleProperty = DependencyProperty.Register(
            nameof(TextBoxStyle), typeof(Style), typeof(FilterableComboBox), new PropertyMetadata(null));

        public FilterableComboBox()
        {
            IsEditable = true;
            IsTextSearchEnabled = false;
        }

        public Style TextBoxStyle
        {
            get => (Style)GetValue(TextBoxStyleProperty);
            set => SetValue(TextBoxStyleProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (GetTemplateChild("PART_EditableTextBox") is TextBox textBox)
            {
                if (TextBoxStyle != null)
                {
                    textBox.Style = TextBoxStyle;
                }

                textBox.TextChanged += (sender, args) => ApplyFilter(textBox.Text);
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            ApplyFilter(null);
        }

        private void ApplyFilter(string text)
        {
            var view = CollectionViewSource.GetDefaultView(ItemsSource ?? Items);
            if (view == null)
            {
                return;
            }

            var selectedText = SelectedItem == null ? null : GetText(SelectedItem);
            if (string.IsNullOrEmpty(text) || text == selectedText)
            {
                view.Filter = null;
                return;
            }

            view.Filter = item => GetText(item)?.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;
            IsDropDownOpen = true;
        }

        private string GetText(object item)
        {
            if (item == null || string.IsNullOrEmpty(DisplayMemberPath))
            {
                return item?.ToString();
            }

            var property = item.GetType().GetProperty(DisplayMemberPath);
            return property?.GetValue(item)?.ToString();
        }
    }
}
