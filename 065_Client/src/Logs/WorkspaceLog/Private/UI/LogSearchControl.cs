/*
 * Defines a lookless WPF control whose template comes from a style keyed by its own type. The
 * CODE_ANALYSIS symbol keeps the SuppressMessage attribute in the compiled code.
 */
#define CODE_ANALYSIS

namespace Client.Logs.WorkspaceLog.Private.UI
{
    using System.Windows;
    using System.Windows.Controls;

    internal class LogSearchControl : Control
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Performance",
            "CA1810:InitializeReferenceTypeStaticFieldsInline",
            Justification = "This is how custom controls are defined in WPF.")]
        static LogSearchControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LogSearchControl), new FrameworkPropertyMetadata(typeof(LogSearchControl)));
        }
    }
}
