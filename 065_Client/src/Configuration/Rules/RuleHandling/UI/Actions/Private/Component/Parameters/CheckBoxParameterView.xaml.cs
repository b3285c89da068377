/*
 * Control for a check box parameter; the static constructor overrides its default style key so WPF
 * applies the theme style keyed by this type.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters
{
    using System.Windows;
    using System.Windows.Controls;

    public class CheckBoxParameterView : Control
    {
        static CheckBoxParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(CheckBoxParameterView),
                new FrameworkPropertyMetadata(typeof(CheckBoxParameterView)));
        }
    }
}
