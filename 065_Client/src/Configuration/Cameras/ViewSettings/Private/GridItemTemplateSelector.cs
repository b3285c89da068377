using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core.Logging;
using Client.Common.UI.UIHelpers;
using Client.Views.Data;

namespace Client.Configuration.Cameras.ViewSettings.Private
{
    /// <summary>
    /// DataTemplateSelector that looks in the parent list box for the matching DataTemplate
    /// </summary>
    public class GridItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.Windows.DataTemplate"></see> based on custom logic.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param><param name="container">The data-bound object.</param>
        /// <returns>
        /// Returns a <see cref="T:System.Windows.DataTemplate"></see> or null. The default value is null.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Templates are read only from the enclosing ListBox's own Resources, so all three
            // keys must be declared there.
            var parent = DataBindingHelper.FindVisualParent<ListBox>(container);

            // The direct cast throws for any item that is not a GridLayoutItem.
            var layoutItem = (GridLayoutItem)item;

            // An empty cell is checked first, then hotspot frames; every other frame gets the
            // default template.
            if (layoutItem.ViewFrame == null)
            {
                return GetResource("emptyGridItem", parent);
            }

            if(layoutItem.ViewFrame is HotspotViewFrame)
            {
                return GetResource("hotspotGridItem", parent);
            }
            
            return GetResource("defaultGridItem", parent);

        }

        private static DataTemplate GetResource(string resourceKey, FrameworkElement element)
        {
            if (element.Resources.Contains(resourceKey))
            {
                return (DataTemplate)element.Resources[resourceKey];
            }

            Log.Warn("Cannot find resource \"" + resourceKey + "\" on XAML object \"" + element.Name + "\"");
            ThrowException(resourceKey, element);

            return null;
        }

        /// <summary>
        /// Calls are removed from release builds, so a missing key throws only in debug and
        /// otherwise logs and returns null.
        /// </summary>
        [Conditional("DEBUG")]
        private static void ThrowException(string resourceKey, FrameworkElement element)
        {
            throw new InvalidOperationException("Cannot find data template \"" + resourceKey + "\" on XAML object \"" + element.Name + "\"");
        }
    }
}
