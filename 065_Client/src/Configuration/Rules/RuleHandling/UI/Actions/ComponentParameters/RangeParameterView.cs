namespace Client.Configuration.Rules.RuleHandling.UI.Actions.ComponentParameters
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// <para>
    /// This class represents a range parameter view.
    /// </para>
    /// </summary>
    public class RangeParameterView : Control
    {
        /// <summary>
        /// <para>
        /// Initializes a new instance of the <see cref="RangeParameterView"/> class.
        /// </para>
        /// </summary>
        static RangeParameterView()
        {
            // Points the default style key at this type so its own implicit style is applied
            // instead of the plain Control style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(RangeParameterView),
                new FrameworkPropertyMetadata(typeof(RangeParameterView)));
        }
    }
}
