using System.Collections.Generic;
using ServiceControl.Components.StatusReceiving;

namespace ServiceControl.UI.ErrorMessageBox
{
    /// <summary>
    /// The error boxes the service control shows; each returns whether it was shown (ErrorMessageService).
    /// </summary>
    public interface IErrorMessageService
    {
        bool TryShowErrorDialogToUser(string text);
        bool TryShowAcsMissingFilesFatalError();
        bool TryShowIncomingPortsBlocked(IReadOnlyCollection<int> ports);
        bool TryShowDatabaseFailedInitialization();
        bool TryShowDatabaseUpgradeUnsupported(UpgradeStatus status);
    }
}
