namespace Client.Configuration.Rules.RuleHandling.UI.Actions.ComponentParameters
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// <para>
    /// This class represents an enumeration parameter view.
    /// </para>
    /// </summary>
    public class EnumerationParameterView : Control
    {
        /// <summary>
        /// <para>
        /// Initializes a new instance of the <see cref="EnumerationParameterView"/> class.
        /// </para>
        /// </summary>
        static EnumerationParameterView()
        {
            // Points the default style key at this type so the control picks up the implicit style
            // defined for it instead of the plain Control style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(EnumerationParameterView),
                new FrameworkPropertyMetadata(typeof(EnumerationParameterView)));
        }
    }
}
