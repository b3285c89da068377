/*
 * Lookless control whose overridden default style key makes WPF apply the theme style keyed by
 * this type for the range editor.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.ComponentTrigger.ComponentTriggerParameters
{
    using System.Windows;
    using System.Windows.Controls;

    public class RangeParameterView : Control
    {
        static RangeParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RangeParameterView), new FrameworkPropertyMetadata(typeof(RangeParameterView)));
        }
    }
}
