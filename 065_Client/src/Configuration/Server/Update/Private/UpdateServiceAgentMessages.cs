/*
 * Maps each update service agent error code to the localized message shown to the user. Several
 * codes share one message, so the user sees a few categories: disk full, download timeout, backend
 * connection, download failure, opening the installer, install timeout, install failure, update
 * check, agent not installed and hash verification.
 */
using Telvonex.Core.Contracts;
using Client.Properties;
using WindowsClientApi.Services.UpdateServiceAgent;

namespace Client.Configuration.Server.Update.Private;

internal static class UpdateServiceAgentMessages
{
    /// <summary>
    /// The caller must pass an actual error. None and any value not matched below throw through the
    /// asserter instead of returning a message, so a newly added error code fails loudly until it
    /// is mapped here.
    /// </summary>
    public static string ToErrorMessage(UpdateServiceAgentError updateServiceAgentError)
    {
        switch (updateServiceAgentError)
        {
            case UpdateServiceAgentError.None:
                throw Asserter.FailException("This method should only be called for errors");
            // A full disk on either the agent side or the client side produces the same message.
            case UpdateServiceAgentError.AgentLocalDiskFull:
            case UpdateServiceAgentError.ClientLocalDiskFull:
                return Resources.UpdateServiceAgentContainerView_DiskFullError;
            case UpdateServiceAgentError.DownloadTimeout:
                return Resources.UpdateServiceAgentContainerView_DownloadTimeoutError;
            // These codes all surface to the user as a connection problem with the backend.
            case UpdateServiceAgentError.IoCommunication:
            case UpdateServiceAgentError.ObjectDisposed:
            case UpdateServiceAgentError.UnknownServiceAgentException:
            case UpdateServiceAgentError.ServiceAgentCommunication:
                return Resources.UpdateServiceAgentContainerView_BackendConnectionError;
            // These codes, including disabled updates and a refused URL override, are all reported
            // as a generic download error.
            case UpdateServiceAgentError.ArgumentOutOfRange:
            case UpdateServiceAgentError.InconclusiveDownload:
            case UpdateServiceAgentError.UpdatesDisabled:
            case UpdateServiceAgentError.UrlOverrideAccessNotPermitted:
                return Resources.UpdateServiceAgentContainerView_DownloadError;
            case UpdateServiceAgentError.OpenInstaller:
                return Resources.UpdateServiceAgentContainerView_OpenInstallerError;
            case UpdateServiceAgentError.InstallTimeout:
                return Resources.UpdateServiceAgentContainerView_InstallTimeoutError;
            case UpdateServiceAgentError.InstallActionFailed:
            case UpdateServiceAgentError.InstallerFailed:
                return Resources.UpdateServiceAgentContainerView_InstallError;
            case UpdateServiceAgentError.UpdateCheckFailed:
                return Resources.UpdateServiceAgentContainerView_UpdateCheckError;
            case UpdateServiceAgentError.UpdateServiceMissing:
                return Resources.UpdateServiceAgentContainerView_AgentNotInstalled;
            // Both hash failures are shown as one verification error.
            case UpdateServiceAgentError.HashCheckFailure:
            case UpdateServiceAgentError.InconsistentHash:
                return Resources.UpdateServiceAgentContainerView_VerifyHashError;
            default:
                throw Asserter.FailException("Unknown status: {0}", updateServiceAgentError);
        }
    }
}
