/*
 * Picks a data template for a manual trigger button: toggle buttons get ToggleButtonTemplate, all
 * other buttons get ButtonTemplate, and a null item gets no template.
 */
namespace Client.Common.UI.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    using Client.Common.UI.Controls.ManualButtons;

    public class ButtonTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ButtonTemplate { get; set; }

        public DataTemplate ToggleButtonTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // This is a direct cast, so a non-null item of another type throws
            // InvalidCastException instead of reaching the null check.
            var buttonConfiguration = (ManualTriggerButtonViewModel)item;
            if (buttonConfiguration == null)
            {
                return null;
            }

            if (buttonConfiguration.IsToggleButton)
            {
                return this.ToggleButtonTemplate;
            }

            return this.ButtonTemplate;
        }
    }
}
