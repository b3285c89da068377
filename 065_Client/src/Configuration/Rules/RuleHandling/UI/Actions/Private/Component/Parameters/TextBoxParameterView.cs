using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters
{
    /// <summary>
    /// Provides a text box-based view for a component action parameter.
    /// </summary>
    public class TextBoxParameterView : Control
    {
        static TextBoxParameterView()
        {
            // Makes WPF look up the default style by this type, so the control takes its template
            // from a style keyed to it.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextBoxParameterView), new FrameworkPropertyMetadata(typeof(TextBoxParameterView)));
        }
    }
}
