using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters
{
    /// <summary>
    /// Provides a text field-based view for a component action parameter.
    /// </summary>
    public class TextFieldParameterView : Control
    {
        static TextFieldParameterView()
        {
            // Makes WPF look up the default style by this type, so the control takes its template
            // from a style keyed to it.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextFieldParameterView), new FrameworkPropertyMetadata(typeof(TextFieldParameterView)));
        }
    }
}
