/*
 * Defines a lookless WPF control with one boolean IsAccessDenied property. The static constructor
 * points the default style key at this type, so its appearance comes from a style for
 * AccessDeniedControl in the theme resources.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Client.Application.Workspace.Permission
{
    /// <summary>
    /// Custom control that places itself over a control if the control does not have correct authentications
    /// </summary>
    public class AccessDeniedControl : Control
    {
        /// <summary>
        /// Default value is false, so the control reports access granted until this property is set
        /// or bound.
        /// </summary>
        public static readonly DependencyProperty IsAccessDeniedProperty = DependencyProperty.Register(nameof(IsAccessDenied), typeof(bool), typeof(AccessDeniedControl), new PropertyMetadata());

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are defined in WPF.")]
        static AccessDeniedControl()
        {
            // Without this override the control would use the base Control style and would not
            // pick up its own template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AccessDeniedControl), new FrameworkPropertyMetadata(typeof(AccessDeniedControl)));
        }

        public bool IsAccessDenied { get => (bool)GetValue(IsAccessDeniedProperty); set => SetValue(IsAccessDeniedProperty, value); }
    }
}
