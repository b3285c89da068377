using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Map.Private
{
    /// <summary>
    /// A checkbox with toggle switch style.
    /// </summary>
    public class ToggleSwitch : CheckBox
    {
        /// <summary>
        /// Initializes static members of the <see cref="ToggleSwitch"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are declared in WPF.")]
        static ToggleSwitch()
        {
            // Makes WPF look up the default style keyed by ToggleSwitch instead of the CheckBox
            // style, so the switch look comes from the theme.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToggleSwitch), new FrameworkPropertyMetadata(typeof(ToggleSwitch)));
        }
    }
}
