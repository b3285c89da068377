/*
 * Extension that turns an update-agent error code into a user-facing message. Related codes share
 * one resource string: connection failures, download failures and install-stage failures each map
 * to a single message, while disk-full and update-check failures each have their own. None is not
 * an error and fails an assertion, and so does any code not listed here, so every new enum member
 * must get a case before it can reach the page.
 */
using Telvonex.Core.Contracts;
using Client.Properties;
using WindowsClientApi.Services.UpdateServiceAgent;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate.Private
{
	internal static class UpdateServiceAgentMessages
	{
		public static string ToErrorMessage(this UpdateServiceAgentError updateServiceAgentError)
		{
			switch (updateServiceAgentError)
			{
				// CheckUpdateVersionAsync compares LastError with None before calling, so this
				// branch is reached only if a caller skips that check.
				case UpdateServiceAgentError.None:
					throw Asserter.FailException("This method should only be called for errors");
				case UpdateServiceAgentError.DiskFull:
					return Resources.UpdateServiceAgentContainerView_DiskFullError;
				case UpdateServiceAgentError.DotNetFailure:
				case UpdateServiceAgentError.GetStatusError:
				case UpdateServiceAgentError.WcfUnreachable:
				case UpdateServiceAgentError.ConnectTimeout:
					return Resources.UpdateServiceAgentContainerView_BackendConnectionError;
				case UpdateServiceAgentError.DownloadRedirectError:
				case UpdateServiceAgentError.DownloadHttpsError:
				case UpdateServiceAgentError.DownloadFailed:
				case UpdateServiceAgentError.DownloadCertificateError:
				case UpdateServiceAgentError.DownloadNetworkFailure:
					return Resources.UpdateServiceAgentContainerView_DownloadError;
				case UpdateServiceAgentError.BackupFailed:
				case UpdateServiceAgentError.SignCheckFailed:
				case UpdateServiceAgentError.FinalizeFailed:
				case UpdateServiceAgentError.InstallFailed:
				case UpdateServiceAgentError.OSNotSupported:
					return Resources.UpdateServiceAgentContainerView_InstallError;
				case UpdateServiceAgentError.UpdateCheckFailed:
					return Resources.UpdateServiceAgentContainerView_UpdateCheckError;
				default: throw Asserter.FailException("Unknown status: {0}", updateServiceAgentError);
			}
		}
	}
}
