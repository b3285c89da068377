/*
 * Control for a choice parameter; the static constructor overrides its default style key so WPF
 * applies the theme style keyed by this type.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters
{
    using System.Windows;
    using System.Windows.Controls;

    public class EnumerationParameterView : Control
    {
        static EnumerationParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(EnumerationParameterView),
                new FrameworkPropertyMetadata(typeof(EnumerationParameterView)));
        }
    }
}
