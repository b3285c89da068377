/*
 * Chooses a toggle-button or plain-button template for each map button item, based on the item's
 * IsToggleButton flag.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Configuration.Cameras.ViewSettings;

namespace Client.LiveView.Views.Private.UI
{
    public class MapButtonTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ButtonTemplate { get; set; }
        public DataTemplate ToggleButtonTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var mapItem = (ButtonMapItemControlViewModel)item;
            // A null item casts to null here and gets no template.
            if (mapItem == null)
            {
                return null;
            }

            // Either template may be unset; the selector then returns null.
            if (mapItem.IsToggleButton)
            {
                return this.ToggleButtonTemplate;
            }

            return this.ButtonTemplate;
        }
    }
}
