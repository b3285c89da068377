/*
 * A lookless control whose static constructor sets the default style key to its own type, so WPF
 * applies the style defined for this type.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.PluginParameters
{
    using System.Windows;
    using System.Windows.Controls;

    public class EnumerationParameterView : Control
    {
        static EnumerationParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(
                EnumerationParameterView),
                new FrameworkPropertyMetadata(typeof(EnumerationParameterView)));
        }
    }
}
