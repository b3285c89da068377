/*
 * Carries the four commands, the address and port, the current status and the UTC time mismatch
 * flag, which StatusItemViewModel copies in its constructor; each value is set once here and only
 * read afterwards.
 */
using Client.Application.LogOn.CertificateValidation;
using Client.Application.LogOn.Private.Status.Commands;

namespace Client.Application.LogOn.Private.Status.ListPresentation
{
	internal class StatusItemViewModelParameters
	{
		/// <summary>
		/// Nothing is checked for null; the view model dereferences ServerStatus and the
		/// connect/disconnect command, so those two must be supplied.
		/// </summary>
		public StatusItemViewModelParameters(
			IRetryCommand retryCommand,
			ICredentialsCommand credentialsCommand,
			IConnectDisconnectCommand connectDisconnectCommand,
			IIgnoreCertificateWarningCommand ignoreCertificateWarningCommand,
			ServerAddressAndPort serverAddressAndPort,
			ServerStatus serverStatus,
			bool isServerUtcTimeMismatch)
		{
			RetryCommand = retryCommand;
			CredentialsCommand = credentialsCommand;
			ConnectDisconnectCommand = connectDisconnectCommand;
			IgnoreCertificateWarningCommand = ignoreCertificateWarningCommand;
			ServerAddressAndPort = serverAddressAndPort;
			ServerStatus = serverStatus;
			IsServerUtcTimeMismatch = isServerUtcTimeMismatch;
		}

		public IRetryCommand RetryCommand { get; }

		public ICredentialsCommand CredentialsCommand { get; }

		public IConnectDisconnectCommand ConnectDisconnectCommand { get; }

		public IIgnoreCertificateWarningCommand IgnoreCertificateWarningCommand { get; }

		public ServerAddressAndPort ServerAddressAndPort { get; }

		public ServerStatus ServerStatus { get; }
		public bool IsServerUtcTimeMismatch { get; }
	}
}
