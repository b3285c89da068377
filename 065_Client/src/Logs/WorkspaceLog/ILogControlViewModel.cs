/*
 * Log workspace control view model exposing the audit section's visibility and an access-denied
 * flag.
 */
using System.Windows;
using Telvonex;
using Telvonex.UI.Mvvm;
using Client.Application.Alarms;
using Client.Application.Workspace;
using Client.Common.UI.Controls.DateTimePicker;

namespace Client.Logs.WorkspaceLog
{
    public interface ILogControlViewModel : IWorkspaceControlViewModel
    {
        Visibility AuditVisibility { get; }
        bool IsAccessDenied { get; }
    }
}
