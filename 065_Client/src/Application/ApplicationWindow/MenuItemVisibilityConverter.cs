using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Client.Application.Workspace;

namespace Client.Application.ApplicationWindow
{
    /// <summary>
    /// Converter used to make MenuItem visiblility depend on workspace.
    /// </summary>
    /// <remarks>
    /// Used by MenuMergeBehavior. Can in principle contain some more general stuff,
    /// but for normal use shouldn't be used by the UI design, since it then wouldn't
    /// be possible to merge the menus at runtime.
    /// </remarks>
    public class MenuItemVisibilityConverter : MarkupExtension, IMultiValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // While any binding source is unresolved, the target keeps its current value.
            if (values.Any(value => value == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            // values[0] must be the workspace view model and values[1] the item's workspace type.
            var workspace = (IWorkspaceControlViewModel)values[0];
            var itemType = (Type)values[1];

            // An item with no workspace type shows in every workspace.
            if (itemType == null)
            {
                return Visibility.Visible;
            }

            // Exact type match, so a workspace of a derived type hides the item.
            return workspace.GetType() == itemType ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
