namespace Client.Common.UI.Controls.PropertyGridControl
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using Client.Common.UI.Controls.PropertyGridControl.Private;

    /// <summary>
    /// Shows the rows of the selected object, one per line: its name, a check box for an optional row (the row takes
    /// part only while ticked), and an editor by the value's type (check box for a flag, list for an enum, text box
    /// otherwise). The selected object is either a list of rows or any object, whose public properties become rows.
    /// </summary>
    public class PropertyGrid : UserControl
    {
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(
            nameof(SelectedObject),
            typeof(object),
            typeof(PropertyGrid),
            new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).ShowRows()));

        private readonly Grid grid = new Grid();

        public PropertyGrid()
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            Content = new ScrollViewer { Content = grid, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            AddHandler(Binding.SourceUpdatedEvent, new EventHandler<DataTransferEventArgs>(OnSourceUpdated));
        }

        /// <summary>
        /// Raised when the user changes a row's value or ticks its check box.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs> PropertyChanged;

        public object SelectedObject
        {
            get => GetValue(SelectedObjectProperty);
            set => SetValue(SelectedObjectProperty, value);
        }

        private static IEnumerable<IPropertyGridRow> GetRows(object selectedObject)
        {
            if (selectedObject == null)
            {
                return Enumerable.Empty<IPropertyGridRow>();
            }

            if (selectedObject is IEnumerable<IPropertyGridRow> rows)
            {
                return rows;
            }

            return TypeDescriptor.GetProperties(selectedObject)
                .Cast<PropertyDescriptor>()
                .Where(p => p.IsBrowsable)
                .Select(p => (IPropertyGridRow)new TypeDescriptorPropertyGridRow(selectedObject, p) { IsEnabled = true });
        }

        private void ShowRows()
        {
            grid.Children.Clear();
            grid.RowDefinitions.Clear();

            foreach (var row in GetRows(SelectedObject).ToList())
            {
                var index = grid.RowDefinitions.Count;
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                Add(new TextBlock { Text = row.DisplayName, Margin = new Thickness(0, 2, 8, 2), VerticalAlignment = VerticalAlignment.Center }, index, 0);

                if (row.IsOptional)
                {
                    var enabled = new CheckBox { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 2, 4, 2) };
                    enabled.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(IPropertyGridRow.IsEnabled)) { Source = row, Mode = BindingMode.TwoWay, NotifyOnSourceUpdated = true });
                    Add(enabled, index, 1);
                }

                var editor = CreateEditor(row);
                editor.Margin = new Thickness(0, 2, 0, 2);
                editor.IsEnabled = !row.IsReadOnly;
                if (row.IsOptional)
                {
                    editor.SetBinding(IsEnabledProperty, new Binding(nameof(IPropertyGridRow.IsEnabled)) { Source = row });
                }

                Add(editor, index, 2);
            }
        }

        private static FrameworkElement CreateEditor(IPropertyGridRow row)
        {
            var value = new Binding(nameof(IPropertyGridRow.Value)) { Source = row, Mode = BindingMode.TwoWay, NotifyOnSourceUpdated = true };
            var type = Nullable.GetUnderlyingType(row.PropertyType) ?? row.PropertyType;
            if (type == typeof(bool))
            {
                var checkBox = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
                checkBox.SetBinding(ToggleButton.IsCheckedProperty, value);
                return checkBox;
            }

            if (row.Value is Options options)
            {
                var optionsBox = new ComboBox { ItemsSource = options.ItemSource, Tag = row };
                optionsBox.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(Options.SelectedValue)) { Source = options, Mode = BindingMode.TwoWay, NotifyOnSourceUpdated = true });
                return optionsBox;
            }

            if (type.IsEnum)
            {
                var comboBox = new ComboBox { ItemsSource = Enum.GetValues(type) };
                comboBox.SetBinding(Selector.SelectedItemProperty, value);
                return comboBox;
            }

            var textBox = new TextBox();
            value.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            textBox.SetBinding(TextBox.TextProperty, value);
            return textBox;
        }

        private void OnSourceUpdated(object sender, DataTransferEventArgs e)
        {
            // An options list is bound to its Options; its row is kept in the list's Tag.
            if (e.TargetObject is FrameworkElement element
                && (BindingOperations.GetBinding(element, e.Property)?.Source as IPropertyGridRow ?? element.Tag as IPropertyGridRow) is { } row)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(row));
            }
        }

        private void Add(UIElement element, int row, int column)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            grid.Children.Add(element);
        }
    }
}
