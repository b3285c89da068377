/*
 * Lookless control whose static constructor overrides the default style key, so WPF applies the
 * theme style keyed by this type to draw the enumeration editor.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.ComponentTrigger.ComponentTriggerParameters
{
    using System.Windows;
    using System.Windows.Controls;

    public class EnumerationParameterView : Control
    {
        static EnumerationParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EnumerationParameterView), new FrameworkPropertyMetadata(typeof(EnumerationParameterView)));
        }
    }
}
