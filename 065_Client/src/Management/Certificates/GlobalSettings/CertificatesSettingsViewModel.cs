/*
 * Coordinates four certificate sub-viewmodels (CA, HTTPS, Dot1X and misc) for the server chosen in
 * a server selector. Event handlers are attached in OnLoaded and detached in OnUnloaded. While
 * attached, every refresh trigger goes through UpdateValues, which renews loadCts and has all four
 * sub-viewmodels load concurrently for the selected server. Refresh triggers are a server
 * selection change, a reconnect, a ValuesChanged event for the selected server, and certain
 * certificate alarms. IsEnabled and IsLoading tell the view whether the settings can be edited and
 * whether a load is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Application.Help;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Management.Certificates.GlobalSettings.CA;
using Client.Management.Certificates.GlobalSettings.Certificate;
using Client.Management.Certificates.GlobalSettings.Dot1X;
using Client.Management.Certificates.GlobalSettings.Https;
using Client.Properties;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Management.Certificates.GlobalSettings
{
	/// <summary>
	/// Main viewmodel for the certificates settings tab/widget. Responsible for keeping all the owned submodels in sync.
	/// </summary>
	internal class CertificatesSettingsViewModel : SecurityConfigurationItemBase
	{
		/// <summary>
		/// Help topic opened by ShowServiceControlManualCommand, separate from this item's own
		/// HelpTopic.
		/// </summary>
		private const string ShowServiceControlHelpTopic = "pribevo-service-control-certificates";
		private readonly IViewService viewService;
		private readonly IEventMessenger eventMessenger;
		private readonly IHelpService helpService;
		/// <summary>
		/// Token source for the current load. It is renewed by each UpdateValues call and cancelled
		/// in OnUnloaded, and OnWarningDaysChanged reuses its token.
		/// </summary>
		private CancellationTokenSource loadCts;

		public CertificatesSettingsViewModel(
			Func<CertificateAuthorityViewModel> caViewProvider,
			Func<CertificateHttpsViewModel> httpsViewProvider,
			Func<CertificateDot1XViewModel> dot1XViewProvider,
			Func<CertificateMiscViewModel> miscViewProvider,
			IConfigServerSelectionControlViewModel serverSelectionViewModel,
			IViewService viewService,
			IEventMessenger eventMessenger,
			IHelpService helpService)
			: base(viewService)
		{
			this.ServerSelectionViewModel = serverSelectionViewModel;
			// Hands the base item's HasAccess value to the selector so the selector can reflect
			// the user's permission.
			this.ServerSelectionViewModel.HasPermission = HasAccess;
			// Each provider is invoked once, so this item holds a single instance of each
			// sub-viewmodel for its lifetime.
			this.CertificateAuthorityViewModel = caViewProvider();
			this.CertificateHttpsViewModel = httpsViewProvider();
			this.CertificateDot1XViewModel = dot1XViewProvider();
			this.CertificateMiscViewModel = miscViewProvider();
			this.viewService = viewService;
			this.eventMessenger = eventMessenger;
			this.helpService = helpService;
			// Starts enabled. It is cleared by a non-fatal load failure or a lost connection, and
			// set again when the next load starts.
			this.IsEnabled = true;
			this.ShowServiceControlManualCommand = new RelayCommand(this.ShowServiceControlManual);
		}

		public override string HelpTopic => "certificates";

		public override string AutomationId => "certificates_config_item";

		public override string TelemetryName => UserInteractionTelemetryResources.Certificates;

		public override string Title => Resources.CertificateManagement_CertificateSettingsView_Title;

		public override string ToolTip => Resources.CertificateManagement_CertificateSettingsView_ToolTip;

		public override ConfigureItemId NavigationId => ConfigureItemId.Certificates;

		public ICommand ShowServiceControlManualCommand { get; }

		public IConfigServerSelectionControlViewModel ServerSelectionViewModel
		{
			get => this.Get<IConfigServerSelectionControlViewModel>(nameof(this.ServerSelectionViewModel));
			private set => this.Set(value, nameof(this.ServerSelectionViewModel));
		}

		public bool IsEnabled
		{
			get => this.Get<bool>(nameof(this.IsEnabled));
			set => this.Set(value, nameof(this.IsEnabled));
		}

		public bool IsLoading
		{
			get => this.Get<bool>(nameof(this.IsLoading));
			set => this.Set(value, nameof(this.IsLoading));
		}

		public CertificateAuthorityViewModel CertificateAuthorityViewModel { get; }

		public CertificateHttpsViewModel CertificateHttpsViewModel { get; }

		public CertificateDot1XViewModel CertificateDot1XViewModel { get; }

		public CertificateMiscViewModel CertificateMiscViewModel { get; }

		/// <summary>
		/// Attaches the handlers that OnUnloaded mirrors exactly, then starts an initial load for
		/// the currently selected server.
		/// </summary>
		public override void OnLoaded()
		{
			base.OnLoaded();
			this.ServerSelectionViewModel.ServerSelectionChanged += this.OnServerSelectionChanged;
			this.ServerSelectionViewModel.SelectedServerConnectionStateChanged += this.OnSelectedServerConnectionStatusChanged;
			this.CertificateAuthorityViewModel.CACertificateAvailabilityChanged += this.OnCACertificateAvailabilityChanged;
			this.CertificateAuthorityViewModel.ValuesChanged += this.OnValuesChanged;
			this.CertificateDot1XViewModel.ValuesChanged += this.OnValuesChanged;
			this.CertificateHttpsViewModel.ValuesChanged += this.OnValuesChanged;
			this.CertificateMiscViewModel.ValuesChanged += this.OnValuesChanged;
			this.CertificateMiscViewModel.WarningDaysChanged += this.OnWarningDaysChanged;
			this.eventMessenger.Subscribe<AlarmsChangedEventArgs>(this.OnAlarmsChanged);

			this.UpdateValues();
		}

		/// <summary>
		/// Detaches every handler attached in OnLoaded so an unloaded item no longer reacts to
		/// events, then cancels the running load's token source.
		/// </summary>
		public override void OnUnloaded()
		{
			base.OnUnloaded();
			this.ServerSelectionViewModel.ServerSelectionChanged -= this.OnServerSelectionChanged;
			this.ServerSelectionViewModel.SelectedServerConnectionStateChanged -= this.OnSelectedServerConnectionStatusChanged;
			this.CertificateAuthorityViewModel.CACertificateAvailabilityChanged -= this.OnCACertificateAvailabilityChanged;
			this.CertificateAuthorityViewModel.ValuesChanged -= this.OnValuesChanged;
			this.CertificateDot1XViewModel.ValuesChanged -= this.OnValuesChanged;
			this.CertificateHttpsViewModel.ValuesChanged -= this.OnValuesChanged;
			this.CertificateMiscViewModel.ValuesChanged -= this.OnValuesChanged;
			this.CertificateMiscViewModel.WarningDaysChanged -= this.OnWarningDaysChanged;
			this.eventMessenger.Unsubscribe<AlarmsChangedEventArgs>(this.OnAlarmsChanged);
			CancelRequest(ref this.loadCts);
		}

		/// <summary>
		/// Search terms for filtering this item: its own title, tooltip, group and the
		/// renew-certificate title, followed by each sub-viewmodel's terms in a fixed order.
		/// </summary>
		public override object[] GetFilterableObjects()
		{
			var list = new List<object>
			{
				this.Title,
				this.ToolTip,
				this.Group,
				Resources.CertificateMiscView_RenewCertificate_Title,
			};
			list.AddRange(this.CertificateAuthorityViewModel.GetFilterableObjects());
			list.AddRange(this.CertificateDot1XViewModel.GetFilterableObjects());
			list.AddRange(this.CertificateHttpsViewModel.GetFilterableObjects());
			list.AddRange(this.CertificateMiscViewModel.GetFilterableObjects());
			return list.ToArray();
		}

		/// <summary>
		/// Pull values from server to synchronize with local settings.
		/// </summary>
		private void UpdateValues()
		{
			// Each load gets a freshly renewed source, so a later trigger works with a new token
			// rather than the previous load's.
			RenewCancellationTokenSource(ref this.loadCts);
			// The task is not awaited here; its faults are handed to CrashOnFaulted. Most errors
			// are already caught inside UpdateValuesAsync.
			this.UpdateValuesAsync(this.ServerSelectionViewModel.SelectedServerId, this.loadCts.Token)
				.CrashOnFaulted();
		}

		private void OnValuesChanged(object sender, CertificateUpdateEventArgs e)
		{
			// Changes reported for another server are ignored. For example, an event for server A
			// while server B is selected triggers no reload.
			if (e.ServerId == this.ServerSelectionViewModel.SelectedServerId)
			{
				this.UpdateValues();
			}
		}

		private async Task UpdateValuesAsync(ServerId serverId, CancellationToken ct)
		{
			this.IsLoading = true;
			// Re-enabling at the start means a previous failure or disconnect does not leave the
			// view disabled after a new load begins.
			this.IsEnabled = true;
			try
			{
				// The four loads share the same server and token and run concurrently. Awaiting
				// WhenAll rethrows one of their exceptions, and that exception selects the catch
				// branch below.
				await Task.WhenAll(new List<Task>
				{
					this.CertificateAuthorityViewModel.UpdateValuesAsync(serverId, ct),
					this.CertificateDot1XViewModel.UpdateValuesAsync(serverId, ct),
					this.CertificateHttpsViewModel.UpdateValuesAsync(serverId, ct),
					this.CertificateMiscViewModel.UpdateValuesAsync(serverId, ct),
				});
			}
			catch (OperationCanceledException)
			{
				// Task was canceled while awaited
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				// A communication failure is only logged and IsEnabled stays true. Disabling on
				// disconnect is left to the connection-state handler.
				Log.Warn($"Lost connection to server while updating CA: {ex}");
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				// Any other non-fatal error disables the view and shows a warning box over the
				// main window.
				this.IsEnabled = false;
				this.viewService.ShowMessageBoxWithTelemetry(
					System.Windows.Application.Current.MainWindow,
					Resources.CertificateManagement_CertificateView_FailedToFetchConfiguration,
					this.Title,
					MessageBoxButton.OK,
					MessageBoxImage.Warning,
					UserInteractionTelemetryResources.FailedToRetrieveConfiguration);
			}
			finally
			{
				// Runs on every path, including cancellation, so the loading indicator is always
				// cleared when this load ends.
				this.IsLoading = false;
			}
		}

		private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
		{
			this.UpdateValues();
		}

		private void OnSelectedServerConnectionStatusChanged(object sender, ServerConnectionStateChangedEventArgs e)
		{
			// Only the Connected state triggers a reload. Every other state just disables the view
			// without loading.
			if (e.NewConnectionState == ServerConnectionState.Connected)
			{
				this.UpdateValues();
			}
			else
			{
				this.IsEnabled = false;
			}
		}

		private void OnAlarmsChanged(AlarmsChangedEventArgs e)
		{
			// Only newly added alarms are checked. Each matching alarm calls UpdateValues, so two
			// matching alarms in one event cause two reloads, and the second one renews the token
			// again.
			foreach (var alarm in e.AddedAlarms)
			{
				if (alarm.AlarmType is AlarmType.SYSTEM_ERROR_HTTPS_CONFIGURATION_STALE
									  or AlarmType.SYSTEM_ERROR_DOT1X_CONFIGURATION_STALE
									  or AlarmType.SYSTEM_ERROR_HTTPS_CONFIGURATION_FAILED
									  or AlarmType.SYSTEM_ERROR_DOT1X_CONFIGURATION_FAILED
									  or AlarmType.SYSTEM_ERROR_GENERAL_CERTIFICATE_MANAGEMENT_ERROR)
				{
					this.UpdateValues();
				}
			}
			// No need to process e.RemovedAlarms as we don't reflect the alarm state
		}

		private void OnCACertificateAvailabilityChanged(bool available)
		{
			// CA availability is inverted into the generation-disabled flag on the HTTPS and Dot1X
			// sub-viewmodels. Misc is not affected.
			this.CertificateHttpsViewModel.IsCertificateGenerationDisabled = !available;
			this.CertificateDot1XViewModel.IsCertificateGenerationDisabled = !available;
		}

		/// <summary>
		/// Because this handler is async void, its exceptions must be caught here. It reuses the
		/// current load's token and refreshes validity status for the CA first, then for Dot1X.
		/// HTTPS and misc are not refreshed by a warning-days change.
		/// </summary>
		private async void OnWarningDaysChanged(object sender, EventArgs eventArgs)
		{
			var ct = this.loadCts.Token;

			try
			{
				await this.CertificateAuthorityViewModel.UpdateValidityPeriodStatusAsync(this.ServerSelectionViewModel.SelectedServerId, ct);
				await this.CertificateDot1XViewModel.UpdateValidityPeriodStatusAsync(this.ServerSelectionViewModel.SelectedServerId, ct);
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				// Pasively update, do not handle errors here as it is not a user initiated action.
				Log.Warn($"Could not update warning days: {ex.Message}");
			}
		}

		/// <summary>
		/// Delegates to the shared CancellationTokenHandler, passing the field by reference so the
		/// helper can change it.
		/// </summary>
		private static void CancelRequest(ref CancellationTokenSource cancellationTokenSource)
			=> CancellationTokenHandler.CancelRequest(ref cancellationTokenSource);

		/// <summary>
		/// Delegates to CancellationTokenHandler, which may replace the field because it is passed
		/// by reference.
		/// </summary>
		private static void RenewCancellationTokenSource(ref CancellationTokenSource cancellationTokenSource)
			=> CancellationTokenHandler.RenewCancellationTokenSource(ref cancellationTokenSource);

		private void ShowServiceControlManual()
		{
			this.helpService.ShowHelpTopic(ShowServiceControlHelpTopic);
		}
	}
}
