/*
 * Defines a templated WPF control with no logic of its own; its appearance comes entirely from a
 * theme style.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Client.Application.ViewNavigation
{
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "This is the theme structure.")]
    public class TreeViewNavigationControl : Control
    {
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are defined in WPF.")]
        static TreeViewNavigationControl()
        {
            // Without this override, WPF would look up the Control style instead of a style keyed
            // by this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeViewNavigationControl), new FrameworkPropertyMetadata(typeof(TreeViewNavigationControl)));
        }
    }
}
