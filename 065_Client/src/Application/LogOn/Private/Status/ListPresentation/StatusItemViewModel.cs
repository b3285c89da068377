/*
 * Presents one server's connection state as a row in the status list. The commands and the initial
 * status come from StatusItemViewModelParameters. The text, the composite status and the toggle
 * state are computed from ServerStatus on each read, so setting ServerStatus or
 * IsServerUtcTimeMismatch raises change notification for every property. The connect/disconnect
 * toggle binds through ShouldBeConnected, whose setter runs the command. GetFilterableObjects
 * supplies the values used for text filtering of the list.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Application.LogOn.CertificateValidation;
using Client.Application.LogOn.Private.Status.Commands;
using Client.Management.Common;
using Client.Properties;
using CA.Core.Properties;

namespace Client.Application.LogOn.Private.Status.ListPresentation
{
	internal class StatusItemViewModel : ViewModelBase, IStatusItemViewModel, IFilterable
	{
		/// <summary>
		/// Held as IConnectDisconnectCommand for ShouldBeConnected's setter, and exposed only as
		/// ICommand through ConnectDisconnectCommand.
		/// </summary>
		private readonly IConnectDisconnectCommand connectDisconnectCommand;
		private ServerStatus serverStatus;
		/// <summary>
		/// Stored and exposed with change notification; no other member of this class reads it.
		/// </summary>
		private bool isServerUtcTimeMismatch;

		public StatusItemViewModel(StatusItemViewModelParameters parameters)
		{
			// Only copies references, so the commands and the ServerStatus object stay shared with
			// whoever built the parameters.
			RetryCommand = parameters.RetryCommand;
			CredentialsCommand = parameters.CredentialsCommand;
			connectDisconnectCommand = parameters.ConnectDisconnectCommand;
			IgnoreCertificateWarningCommand = parameters.IgnoreCertificateWarningCommand;
			AddressAndPort = parameters.ServerAddressAndPort;
			serverStatus = parameters.ServerStatus;
			isServerUtcTimeMismatch = parameters.IsServerUtcTimeMismatch;
		}

		public ServerStatus ServerStatus
		{
			get => serverStatus;
			set
			{
				serverStatus = value;
				NotifyAllPropertiesChanged(); // don't know which properties has changed so notify for all
			}
		}
		public bool IsServerUtcTimeMismatch
		{
			get => isServerUtcTimeMismatch; set
			{
				isServerUtcTimeMismatch = value;
				NotifyAllPropertiesChanged();
			}
		} 
		/// <summary>
		/// False only while Disconnecting or LogOnStarting; every other code, errors included, lets
		/// the user toggle.
		/// </summary>
		public bool CanToggleConnectDisconnect => serverStatus.StatusCode != ServerStatusCode.Disconnecting && serverStatus.StatusCode != ServerStatusCode.LogOnStarting;

		/// <summary>
		/// Whether the group holding the item is expanded (at first it is); its group keeps all its items alike.
		/// </summary>
		public bool IsGroupExpanded
		{
			get => isGroupExpanded;
			set => Set(ref isGroupExpanded, value);
		}

		private bool isGroupExpanded = true;

		/// <summary>
		/// The getter is true for every code but Disconnected, so an error such as NoContact still
		/// reads as on. The setter ignores the value it is given: the command, when it can run,
		/// decides the direction.
		/// </summary>
		public bool ShouldBeConnected
		{
			get => ServerStatus.StatusCode != ServerStatusCode.Disconnected;
			set
			{
				// Makes bindings re-read the getter, which still reflects the current status
				// rather than the value just set.
				NotifyAllPropertiesChanged();
				if (connectDisconnectCommand.CanExecute(null))
				{
					connectDisconnectCommand.Execute(null);
				}
			}
		}

		public ServerAddressAndPort AddressAndPort { get; }

		/// <summary>
		/// RemoteAccessV2 servers show their name inside a formatted resource text; other servers
		/// show the address and port.
		/// </summary>
		public string AddressAndPortString => ServerStatus.ServerData.IsRemoteAccessV2Server
			? Resources.RemoteAccessV2_Address.FormatUI(ServerStatus.ServerData.Name)
			: AddressAndPort.ToString();

		/// <summary>
		/// Arms are tried in order, so the RemoteAccessV2 case of Connected must stay above the
		/// plain Connected arm. ProtocolVersionMismatch shows the status's ErrorDetails rather than
		/// a fixed text, and any code not listed shows Resources.Unknown.
		/// </summary>
		public string StatusCodeString => ServerStatus.StatusCode switch
		{
			ServerStatusCode.Disconnected => Resources.ConnectionStatus_Disconnected,
			ServerStatusCode.Connected when serverStatus.ServerData.IsRemoteAccessV2Server => 
				Resources.RemoteAccessV2_ConnectionStatus_Connected,
			ServerStatusCode.Connected => Resources.ConnectionStatus_Connected_SingleChannelTcpDuplex,
			ServerStatusCode.Reconnecting => Resources.ConnectionStatus_Reconnecting,
			ServerStatusCode.Disconnecting => Resources.ConnectionStatus_Disconnecting,
			ServerStatusCode.ReconnectionFailed => Resources.ConnectionStatus_Reconnection_failed,
			ServerStatusCode.LogOnCanceled => Resources.ConnectionStatus_Log_on_canceled,
			ServerStatusCode.LogOnStarting => Resources.ConnectionStatus_Connecting,
			ServerStatusCode.CredentialsMismatch => Resources.ConnectionStatus_Incorrect_user_name_or_password,
			ServerStatusCode.CredentialsMissing => Resources.ConnectionStatus_No_username_or_password_entered,
			ServerStatusCode.AccessDenied => Resources.ConnectionStatus_User_not_authorized,
			ServerStatusCode.NoContact => Resources.ConnectionStatus_No_contact_with_server_computer,
			ServerStatusCode.NoServerResponse => Resources.ConnectionStatus_No_server_running,
			ServerStatusCode.SecurityVerificationFailed => Resources.ConnectionStatus_Secure_connection_setup_failed,
			ServerStatusCode.CommunicationFailure => Resources.ConnectionStatus_Communication_failure,
			ServerStatusCode.ResolveHostNameFailure => Resources.ConnectionStatus_Invalid_host_name,
			ServerStatusCode.NoLicenseChosen => Resources.ConnectionStatus_No_license_chosen,
			ServerStatusCode.AlreadyConnected => Resources.ConnectionStatus_Already_connected_to_the_same_server,
			ServerStatusCode.ServerMismatch => Resources.ConnectionStatus_Not_the_expected_server,
			ServerStatusCode.ProtocolVersionMismatch => ServerStatus.ErrorDetails,
			ServerStatusCode.ServerTooBusy => Resources.ConnectionStatus_Server_too_busy,
			ServerStatusCode.TemporaryUserProfile => Resources.ConnectionStatus_TemporaryUserProfile,
			ServerStatusCode.RemoteAccessNoContact => Resources.LogOnErrorMessage_RemoteAccessNoContact,
			ServerStatusCode.CertificateFirstTrust => Resources.CertificateWarning_UntrustedServer,
			ServerStatusCode.UserProfileInvalidPath => Resources.LogOnErrorMessage_UserProfileInvalidPath,
			ServerStatusCode.UserProfilePermissionDenied => Resources.LogOnErrorMessage_UserProfilePermissionDenied,
			ServerStatusCode.RemoteAccessV2NoProxySet => Resources.RemoteAccessV2_Connect_IssueReasonNoProxySet,
			ServerStatusCode.RemoteAccessV2NoOrganization or ServerStatusCode.RemoteAccessV2NoServer => Resources
				.RemoteAccessV2_Connect_IssueReasonNoOrgOrServer,
			ServerStatusCode.IamError => Resources.LogOnErrorMessage_Connection_IamNotRunning,
			ServerStatusCode.EntraIdNotSupported => Resources.LogOnErrorMessage_EntraIdNotSupported,
			ServerStatusCode.EntraIdSignInFailed => Resources.LogOnErrorMessage_EntraIdSignedInFailed,
			ServerStatusCode.NtlmRejectedAndIpWasUsed => Resources.LogOnErrorMessage_NtlmRejectedAndIpWasUsed,
			ServerStatusCode.NtlmRejectedAndHostnameWasUsed => Resources.LogOnErrorMessage_NtlmRejectedAndHostnameWasUsed,
			_ => Resources.Unknown
		};

		/// <summary>
		/// Only Disconnected and Connected get their own values; every other code, errors included,
		/// maps to Maintenance, whether through the listed arm or the discard.
		/// </summary>
		public CompositeStatus Status => ServerStatus.StatusCode switch
		{
			ServerStatusCode.Disconnected => CompositeStatus.Disconnected,
			ServerStatusCode.Connected => CompositeStatus.Ok,
			ServerStatusCode.Reconnecting or
			ServerStatusCode.Disconnecting or
			ServerStatusCode.LogOnStarting => CompositeStatus.Maintenance,
			_ => CompositeStatus.Maintenance
		};

		public ICommand RetryCommand { get; }

		public ICommand CredentialsCommand { get; }

		public ICommand ConnectDisconnectCommand => connectDisconnectCommand;

		public ICommand IgnoreCertificateWarningCommand { get; }

		/// <summary>
		/// The list filter matches against the server name, the address and port object, and the
		/// displayed status text.
		/// </summary>
		public object[] GetFilterableObjects() =>
			[ServerStatus.ServerData.Name, AddressAndPort, StatusCodeString];
	}
}
