using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace Client.Application.ViewNavigation
{
    /// <summary>
    /// This class represents the User Control that should be highlighted by fullview highlighter.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "This is the theme structure.")]
    public class ViewNavigationControl : Control
    {
        /// <summary>
        /// Identifier for tests.
        /// </summary>
        private const string AutomationId = "view_navigation_control";

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewNavigationControl"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are defined in WPF.")]
        static ViewNavigationControl()
        {
            // Makes WPF look up the theme style keyed by this type; without it the control gets no
            // template from the theme.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ViewNavigationControl), new
                FrameworkPropertyMetadata(typeof(ViewNavigationControl)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewNavigationControl"/> class.
        /// </summary>
        public ViewNavigationControl()
        {
            // Tests locate the control by this id, so renaming it breaks those lookups.
            AutomationProperties.SetAutomationId(this, AutomationId);
        }
    }
}
