/*
 * Holds what an upgrade notification window shows: title, operation text, progress text and value.
 */
using Telvonex.UI.Mvvm;

namespace ServiceControl.UI.UpgradeNotification
{
    public interface INotificationWindowViewModel : IWindowViewModelBase
    {
        string Title { get; set; }

        string ProgressText { get; set; }

        double Progress { get; set; }

        /// <summary>
        /// Read-only, so the implementation decides it.
        /// </summary>
        bool IsIndeterminedProgress { get; }

        string OperationText { get; set; }
    }
}
