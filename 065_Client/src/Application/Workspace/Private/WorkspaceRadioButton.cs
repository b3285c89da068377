/*
 * RadioButton subclass for workspace buttons whose only change is a default style keyed on its own
 * type. Its appearance therefore comes from that style instead of the standard radio button style.
 */
namespace Client.Application.Workspace.Private
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    public class WorkspaceRadioButton : RadioButton
    {
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are defined in WPF.")]
        static WorkspaceRadioButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WorkspaceRadioButton), new FrameworkPropertyMetadata(typeof(WorkspaceRadioButton)));
        }
    }
}
