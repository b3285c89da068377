/*
 * Drives the new-connection dialog, where the user picks the local server or a remote one, either
 * from a discovered list or by typing an address. LogOnType, SelectedRemoteServer and
 * RemoteServerText feed each other: typed text is matched to a listed server or turned into a new
 * entry. Each change refreshes the saved-credentials checkbox and text through
 * TryGetServerDataFromDialog. OnLoaded starts filling the remote list, and a reload cancels that
 * run and starts another, with a one-slot semaphore keeping runs from overlapping. The log-on
 * command validates the remote address before it executes OkCommand.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Application.LogOn.Private.UI;
using Client.Application.ServerDiscovery;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Application.Settings.Servers;
using Client.Properties;
using CA.Core.FeatureToggling;
using CA.Core.Properties;
using Client.Common.SecureRemoteAccessV2.SignIn.Private;

namespace Client.Application.LogOn.Private.NewConnection
{
	public class NewConnectionDialogViewModel : DialogViewModelBase, INewConnectionDialogViewModel
	{
		private readonly IServerInformationService serverInformationService;
		private readonly IRemoteServerList remoteServerList;
		private readonly ISolmeBexSignInService solmeBexSignInService;
		/// <summary>
		/// Allows only one GetRemoteServersAsync run at a time; a reload's new run waits here until
		/// the cancelled run releases it.
		/// </summary>
		private readonly SemaphoreSlim remoteAccessServerListSemaphore = new(1);
		private ServerData localServerData;
		/// <summary>
		/// Gates the address validator so an untouched field shows no error. Typing or a log-on
		/// attempt sets it, and switching to remote clears it.
		/// </summary>
		private bool remoteServerTextModified;
		/// <summary>
		/// Replaced on each load and reload; cancelling it stops the run that received its token.
		/// </summary>
		private CancellationTokenSource remoteAccessServerListCts;

		public NewConnectionDialogViewModel(IServerInformationService serverInformationService, IRemoteServerList remoteServerList, ISolmeBexSignInService solmeBexSignInService)
		{
			this.serverInformationService = serverInformationService;
			this.remoteServerList = remoteServerList;
			this.solmeBexSignInService = solmeBexSignInService;

			LogonCommand = new RelayCommand(ValidateBeforeLogon);
			ReloadRemoteServerListCommand = new RelayCommandAsync(ReloadRemoteServerListAsync);
			PromptRemoteAccessV2SignIn = new RelayCommandAsync(PromptRemoteAccessV2SignInAsync);

			// Starting on remote also resets the modified flag through the setter.
			LogOnType = LogOnType.RemoteServer;
			UpdateSavedCredentialsInfo();

			// The rule applies only while remote is chosen, the text has been edited, and no
			// server is selected.
			RegisterValidators(
				() => RemoteServerText,
				() => IsRemoteServerChecked && remoteServerTextModified && SelectedRemoteServer == null,
				new PortInAddressValidationRule());
		}

		public ICommand LogonCommand { get; }
		public ICommand PromptRemoteAccessV2SignIn { get; }
		public ICommand ReloadRemoteServerListCommand { get; }

		public bool IsSignedInToRemoteAccessV2 => solmeBexSignInService.IsSignedIn;
		public bool ShowRemoteAccessV2SignIn => !IsSignedInToRemoteAccessV2 && DevelopmentFeatures.SRAv2;
		public bool IsLocalServerChecked => LogOnType == LogOnType.LocalServer;
		public bool IsRemoteServerChecked => LogOnType == LogOnType.RemoteServer;

		public LogOnType LogOnType
		{
			get =>  Get<LogOnType>();
			set
			{
				// Returning to remote hides address errors until the user types again or tries to
				// log on.
				if (value == LogOnType.RemoteServer)
				{
					remoteServerTextModified = false;
				}
				Set(value);
				UpdateSavedCredentialsInfo();
				// Every property is notified, because the checked flags,
				// IsRemoteAccessV2ServerSelected and the credential data all derive from the
				// log-on type.
				NotifyAllPropertiesChanged();
			}
		}

		public RemoteServerViewModel SelectedRemoteServer
		{
			get => Get<RemoteServerViewModel>();
			set
			{
				// A null is ignored while text is present and accepted only when the text is null
				// or empty.
				if (value == null && !string.IsNullOrEmpty(RemoteServerText))
				{
					return;
				}
				Set(value);
				UpdateSavedCredentialsInfo();
			}
		}

		public bool IsRemoteAccessV2ServerSelected
		{
			get
			{
				if (!IsRemoteServerChecked || SelectedRemoteServer == null)
				{
					return false;
				}

				return SelectedRemoteServer.IsRemoteAccessV2Server;
			}
		}

		public string RemoteServerText
		{
			get => Get<string>();
			set
			{
				Set(value);
				remoteServerTextModified = true;

				// Reconciles only when the selection does not already match the text, for example
				// after the user typed instead of picking from the list.
				if (SelectedRemoteServer == null || SelectedRemoteServer.DisplayName != value)
				{
					// When no error is reported for the text, the selection becomes the listed
					// server whose DisplayName equals the text. If there is none, it becomes a new
					// entry with the text as its address, logging on as the current user with
					// credential saving on.
					if (this[nameof(RemoteServerText)] == null)
					{
						SelectedRemoteServer = RemoteServers.FirstOrDefault(server => server.DisplayName == value)
							?? new RemoteServerViewModel(new ServerData
							{
								AddressAndPort = value,
								IsUsingCurrentUser = true,
								IsSavingCredentials = true,
							}, true);
					}
					else
					{
						SelectedRemoteServer = null;
					}
				}

				// Notifies all properties so that derived flags such as
				// IsRemoteAccessV2ServerSelected follow the new selection.
				NotifyAllPropertiesChanged();
			}
		}

		public ObservableCollection<RemoteServerViewModel> RemoteServers => remoteServerList.RemoteServers;

		public ServerData LocalServerData
		{
			get
			{
				// Created and set to the local server on first read; after null is assigned, the
				// next read builds a new one.
				if (localServerData == null)
				{
					localServerData = new ServerData();
					localServerData.UseLocalServer();
				}
				return localServerData;
			}
			set => localServerData = value;
		}

		public bool IsSavedCredentialsSelected
		{
			get => Get<bool>();
			set
			{
				Set(value);
				// Writes through to the current server data, so the checkbox edits
				// IsSavingCredentials of the local data or of the selected remote server. With no
				// remote selection, only this property changes.
				var serverData = TryGetServerDataFromDialog();
				if (serverData != null)
				{
					serverData.IsSavingCredentials = value;
				}
			}
		}

		public string SavedCredentialsText
		{
			get => Get<string>();
			private set => Set(value);
		}

		public bool IsRetrievingRemoteAccessServers
		{
			get => Get<bool>();
			private set => Set(value);
		}

		public string RemoteServerErrorMessage
		{
			get => Get<string>();
			private set
			{
				Set(value);
				// An empty or null message hides the error area.
				IsShowingRemoteServerError = !string.IsNullOrEmpty(value);
			}
		}

		public bool IsShowingRemoteServerError
		{
			get => Get<bool>();
			private set => Set(value);
		}

		public string RemoteAccessV2SignedInOrganizationText
		{
			get => Get<string>();
			set => Set(value);
		}

		public ServerData TryGetServerDataFromDialog()
		{
			// Remote returns null when nothing is selected, and callers such as
			// UpdateSavedCredentialsInfo treat that as no server. Any other log-on type fails
			// through Asserter.
			return LogOnType switch
			{
				LogOnType.LocalServer => LocalServerData,
				LogOnType.RemoteServer => SelectedRemoteServer?.ServerData,
				_ => throw Asserter.FailException("Unhandled log on type: {0}", LogOnType)
			};
		}

		public override void OnLoaded()
		{
			// A new source is created for each load, so OnUnloaded cancels exactly this run.
			remoteAccessServerListCts = new CancellationTokenSource();

			_ = GetRemoteServersAsync(remoteAccessServerListCts.Token).CrashOnFaulted();
			SetRemoteAccessV2SignedInOrganizationText();
		}

		public override void OnUnloaded()
		{
			// Cancels the running list load, if there is one, then stops discovery without
			// awaiting it.
			remoteAccessServerListCts?.Cancel();
			_ = remoteServerList.StopServerDiscoveryAsync().CrashOnFaulted();
			base.OnUnloaded();
		}

		private void HandleRemoteAccessResult(RemoteAccessResult result)
		{
			switch (result)
			{
				// Ok clears the message, which also hides the error area; an unknown value fails
				// through Asserter.
				case RemoteAccessResult.Ok:
					RemoteServerErrorMessage = string.Empty;
					break;
				case RemoteAccessResult.InvalidCredentials:
					RemoteServerErrorMessage = Resources.RemoteAccess_ServerList_InvalidCredentials;
					break;
				case RemoteAccessResult.NoContact:
					RemoteServerErrorMessage = Resources.RemoteAccess_ServerList_NoContact;
					break;
				case RemoteAccessResult.NoDataLeft:
					RemoteServerErrorMessage = Resources.LogOnErrorMessage_No_data_left;
					break;
				case RemoteAccessResult.NoServersFound:
					RemoteServerErrorMessage = Resources.RemoteAccessV2_ServerSearch_IssueReasonNoServers;
					break;
				default:
					throw Asserter.FailException($"Unknown result: {result}");
			}
		}

		private void ValidateBeforeLogon()
		{
			// Forcing the flag makes the address validator apply even if the field was never
			// edited, so an untouched address with no selection is checked now.
			remoteServerTextModified = true;

			if (Validate())
			{
				// OkCommand runs only when Validate returns true.
				OkCommand.Execute(true);
			}
		}

		private void SetRemoteAccessV2SignedInOrganizationText()
		{
			var organizationName = solmeBexSignInService.SelectedOrganizationName;
			if (string.IsNullOrEmpty(organizationName))
			{
				// With no organization name, the text is cleared to null instead of being
				// formatted.
				RemoteAccessV2SignedInOrganizationText = null;
			}
			else
			{
				RemoteAccessV2SignedInOrganizationText = string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.RemoteAccessV2_SignOut_SelectedOrganization, organizationName);
			}
		}

		private async Task PromptRemoteAccessV2SignInAsync()
		{
			// Only a confirmed sign-in reloads the list, because remote access V2 servers are
			// fetched only while signed in.
			if (solmeBexSignInService.PromptSignInDialog(this))
			{
				await ReloadRemoteServerListAsync();
				SetRemoteAccessV2SignedInOrganizationText();
			}
		}

		private void UpdateSavedCredentialsInfo()
		{
			var serverData = TryGetServerDataFromDialog();
			if (serverData == null)
			{
				// No server data, as with remote chosen and nothing selected, gives an unchecked
				// box and the current-user text.
				IsSavedCredentialsSelected = false;
				SavedCredentialsText = Resources.LogOnPage_LogOnAsCurrentUser;
				return;
			}

			IsSavedCredentialsSelected = serverData.IsSavingCredentials;

			// The current-user text appears both when the server uses the current user and when it
			// has no credentials.
			if (serverData.IsUsingCurrentUser || !serverData.HasCredentials)
			{
				SavedCredentialsText = Resources.LogOnPage_LogOnAsCurrentUser;
			}
			else
			{
				SavedCredentialsText = Resources.LogOnPage_LogOnAs.FormatUI(serverData.UserNameAndDomain.ShowUnderscores());
			}
		}

		private async Task GetRemoteServersAsync(CancellationToken ct)
		{
			// Waits with the token. If it is cancelled while waiting, the exception comes before
			// the try, so a semaphore that was never taken is not released.
			await remoteAccessServerListSemaphore.WaitAsync(ct);
			try
			{
				RemoteServerErrorMessage = string.Empty;
				IsRetrievingRemoteAccessServers = true;

				// Hides servers the client is already connected to. Remote access V2 servers are
				// keyed by InventoryId and all others by ServerId.
				remoteServerList.SetServerFilter(server =>
				{
					return server.ServerData.IsRemoteAccessV2Server ? 
						!serverInformationService.IsConnected(server.ServerData.InventoryId) : 
						!serverInformationService.IsConnected(server.ServerData.ServerId);
				});	

				remoteServerList.InitializeRemoteServerList();
				remoteServerList.StartServerDiscovery();

				if (solmeBexSignInService.IsSignedIn)
				{
					// Remote access V2 servers are fetched only when signed in, and the result
					// sets the error message.
					HandleRemoteAccessResult(await remoteServerList.GetRemoteAccessV2ServersAsync(ct));
				}
			}
			finally
			{
				// Runs on cancellation once the semaphore is held, so the busy flag always clears.
				IsRetrievingRemoteAccessServers = false;
				remoteAccessServerListSemaphore.Release();
			}
		}

		private async Task ReloadRemoteServerListAsync()
		{
			RemoteServerText = string.Empty;
			// Cancels the current load and waits for discovery to stop before starting again. The
			// new run still queues on the semaphore until the cancelled run has released it.
			await (remoteAccessServerListCts?.CancelAsync() ?? Task.CompletedTask);
			await remoteServerList.StopServerDiscoveryAsync();
			remoteAccessServerListCts = new CancellationTokenSource();

			_ = GetRemoteServersAsync(remoteAccessServerListCts.Token).CrashOnFaulted();
		}
	}
}
