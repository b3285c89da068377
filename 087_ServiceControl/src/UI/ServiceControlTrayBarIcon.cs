/*
 * Keeps a Windows tray icon in step with the service. The constructor subscribes to the service
 * status events, and each event becomes either an icon status or a balloon notification. An icon
 * status sets the icons, the tooltip and which start, stop and restart menu items are enabled.
 * Failures are also recorded in detectedError, so a later balloon click opens the dialog and shows
 * the matching error message. Dispose releases the icon and menu and removes the event
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CA.Core.ApplicationSettings;
using CA.Core.Properties;
using CA.Core.ServiceControlCommunication.Messages;
using CA.Core.Text;
using ServiceControl.Components.StatusReceiving;
using ServiceControl.Data;
using ServiceControl.Process;
using ServiceControl.Properties;
using ServiceControl.UI.Commands;
using ServiceControl.UI.ErrorMessageBox;
using ServiceControl.UI.Status;
using WindowsClientApi.Common;
using ApplicationException = System.ApplicationException;

namespace ServiceControl.UI
{
	public class ServiceControlTrayBarIcon<T> : IDisposable where T : Window, new()
	{
		/// <summary>
		/// The limit passed to TextTruncater for balloon text, so longer messages are cut before
		/// they are shown.
		/// </summary>
		private const int MaximumBalloonTextLength = 127;
		private readonly IAcsServiceStatus acsServiceStatus;
		private readonly IServiceControlConfiguration serviceControlConfiguration;
		private readonly StatusService statusService;
		private readonly IAcsServiceCommands serviceCommands;
		private readonly IDispatcherService dispatcherService;
		private readonly IViewService viewService;
		private readonly IErrorMessageService errorMessageService;
		private readonly IProductInformation productInformation;
		private readonly OpenServiceControlCommand<T> openServiceControlCommand;
		private readonly IconAnimator iconAnimator;

		private NotifyIcon notifyIcon;
		private bool disposed;
		private ServiceControlTrayBarIconContextMenu contextMenu;
		/// <summary>
		/// Ports from the latest blocked-ports event. The list is replaced on each such event and
		/// cleared when the service enters StartPending.
		/// </summary>
		private List<int> blockedPorts = new List<int>();
		/// <summary>
		/// Last upgrade status applied. It is given to the error service for the
		/// unsupported-upgrade message and reset to Done when the service enters StartPending.
		/// </summary>
		private UpgradeStatus previousUpgradeStatus;
		/// <summary>
		/// The error a balloon click should explain. The upgrade and port handlers set it; it is
		/// cleared once its message is shown, or when the service reaches StartPending or Running.
		/// </summary>
		private ErrorType detectedError = ErrorType.None;

		public ServiceControlTrayBarIcon(Func<IServiceControlDialogViewModel> createDialogViewModel, IAcsServiceStatus acsServiceStatus,
			IServiceControlConfiguration serviceControlConfiguration, StatusService statusService,
			IViewService viewService, IAcsServiceCommands serviceCommands,
			IDispatcherService dispatcherService, IErrorMessageService errorMessageService, IProductInformation productInformation)
		{
			this.acsServiceStatus = acsServiceStatus;
			this.serviceControlConfiguration = serviceControlConfiguration;
			this.statusService = statusService;
			this.serviceCommands = serviceCommands;
			this.dispatcherService = dispatcherService;
			this.viewService = viewService;
			this.errorMessageService = errorMessageService;
			this.productInformation = productInformation;
			// These four subscriptions are removed again in Dispose(bool).
			acsServiceStatus.StatusChanged += StatusChanged;
			acsServiceStatus.UpgradeStatusChanged += UpgradeStatusChanged;
			acsServiceStatus.IncomingPortsBlocked += IncomingPortsBlocked;
			acsServiceStatus.ServerCertificateExpiration += ServerCertificateExpiration;
			previousUpgradeStatus = acsServiceStatus.CurrentUpgradeStatus;

			// The order matters: the animator callback writes to notifyIcon, and SetStatus uses
			// both the context menu and the animator. So the icon is created first, then the
			// animator, and the initial status is applied last, without a balloon.
			openServiceControlCommand = new OpenServiceControlCommand<T>(createDialogViewModel, viewService);
			CreateTrayBarIcon();
			iconAnimator = new IconAnimator(icon => notifyIcon.Icon = icon);
			SetStatus(false, statusService.GetStatus(acsServiceStatus.CurrentStatus));
		}

		public bool IsVisible
		{
			get => notifyIcon.Visible;
			set => notifyIcon.Visible = value;
		}

		public void OpenServiceControl()
		{
			openServiceControlCommand.Execute(null);
		}

		/// <summary>
		/// The dialog is opened first, then at most one error message is shown and its flag
		/// cleared. For PortBlocked with an empty list nothing is shown and the flag stays set. The
		/// message receives a copy of the list, so later port events cannot change it.
		/// </summary>
		public void OpenServiceControlCheckErrors()
		{
			OpenServiceControl();
			switch (detectedError)
			{
				case ErrorType.DatabaseUpgradeUnsupported:
					detectedError = ErrorType.None;
					errorMessageService.TryShowDatabaseUpgradeUnsupported(previousUpgradeStatus);
					break;
				case ErrorType.DatabaseInitializationFailed:
					detectedError = ErrorType.None;
					errorMessageService.TryShowDatabaseFailedInitialization();
					break;
				case ErrorType.PortBlocked:
					if (blockedPorts.Count > 0)
					{
						detectedError = ErrorType.None;
						errorMessageService.TryShowIncomingPortsBlocked(new List<int>(blockedPorts));
					}
					break;
			}
		}

		private void CreateTrayBarIcon()
		{
			contextMenu = new ServiceControlTrayBarIconContextMenu(openServiceControlCommand, ShutdownApplication, serviceControlConfiguration, serviceCommands, acsServiceStatus, dispatcherService, viewService);
			notifyIcon = new NotifyIcon
			{
				Icon = statusService.ServiceControlIcon,
				BalloonTipTitle = productInformation.ProductUIFullName,
				Visible = true,
				ContextMenuStrip = contextMenu,
				Text = productInformation.ProductUIFullName
			};
			// A double click only opens the dialog, while a balloon click also reports the
			// recorded error.
			notifyIcon.DoubleClick += (sender, e) => OpenServiceControl();
			notifyIcon.BalloonTipClicked += (sender, e) => OpenServiceControlCheckErrors();
		}

		/// <summary>
		/// Replaces the list instead of appending to it. An empty event clears the list without a
		/// notification and leaves detectedError unchanged. For ports 80 and 443 the plural body
		/// receives "80, 443".
		/// </summary>
		private void IncomingPortsBlocked(object sender, IncomingPortsBlockedEventArgs e)
		{
			blockedPorts.Clear();
			blockedPorts.AddRange(e.Ports);

			if (blockedPorts.Count > 0)
			{
				detectedError = ErrorType.PortBlocked;
				var portString = string.Join(", ", blockedPorts);
				PostWindowsNotification(blockedPorts.Count > 1
					? Resources.PortBlocked_Notification_Multiple_Body.FormatUI(portString)
					: Resources.PortBlocked_Notification_Single_Body.FormatUI(portString),
					Resources.PortBlocked_Notification_Title, ToolTipIcon.Warning);
			}
		}

		private void ServerCertificateExpiration(object sender, ServerCertificateValidationEventArgs e)
		{
			var certificateSubjectName = e.CertificateSubjectName;
			var state = e.ServerCertificateValidityState;
			// Rounded up to whole days: 2.1 days gives 3 and 0.2 gives 1. States other than the
			// three below post nothing.
			var expiresInDays = (int)Math.Ceiling(e.ExpiresIn.TotalDays);
			switch (state)
			{
				case ServerCertificateValidityState.Expired:
					PostWindowsNotification(Resources.ServerCertificateHasExpired.FormatUI(certificateSubjectName), Resources.CertificateExpired, ToolTipIcon.Error);
					break;
				case ServerCertificateValidityState.ExpiringSoon:
					PostWindowsNotification(Resources.ServerCertificateAboutToExpire.FormatUI(certificateSubjectName, expiresInDays), Resources.CertificateExpiration, ToolTipIcon.Warning);
					break;
				case ServerCertificateValidityState.NotValidYetError:
					PostWindowsNotification(Resources.ServerCertificateNotValidYet.FormatUI(certificateSubjectName), Resources.CertificateExpiration, ToolTipIcon.Error);
					break;
			}
		}

		/// <summary>
		/// StartPending clears the upgrade status, the error and the ports, while Running clears
		/// only the error. Every status change then refreshes the icon with a balloon.
		/// </summary>
		private void StatusChanged(object sender, EventArgs e)
		{
			switch (acsServiceStatus.CurrentStatus)
			{
				case ServiceControllerStatus.StartPending:
					previousUpgradeStatus = UpgradeStatus.Done;
					detectedError = ErrorType.None;
					blockedPorts.Clear();
					break;
				case ServiceControllerStatus.Running:
					detectedError = ErrorType.None;
					break;
			}
			SetStatus(true, statusService.GetStatus(acsServiceStatus.CurrentStatus));
		}

		private void UpgradeStatusChanged(object sender, EventArgs e)
		{
			UpdateUpgradeStatus(acsServiceStatus.CurrentUpgradeStatus);
		}

		/// <summary>
		/// Ignored while the service is stopped; previousUpgradeStatus is then left unchanged too.
		/// Done restores the normal status quietly. The two failure modes record the error and show
		/// a balloon with the start-pending icon. Any other mode animates the maintenance icons
		/// once per second without a balloon.
		/// </summary>
		private void UpdateUpgradeStatus(UpgradeStatus newUpgradeStatus)
		{
			if (acsServiceStatus.CurrentStatus == ServiceControllerStatus.Stopped)
			{
				return;
			}

			switch (newUpgradeStatus.Mode)
			{
				case UpgradeMode.Done:
					SetStatus(false, statusService.GetStatus(acsServiceStatus.CurrentStatus));
					break;
				case UpgradeMode.DatabaseUpgradeUnsupported:
					detectedError = ErrorType.DatabaseUpgradeUnsupported;
					SetStatus(true, new DatabaseUpgradeFailedStatus(GetDatabaseUpgradeErrorText(newUpgradeStatus), statusService.StartPendingIcon));
					break;
				case UpgradeMode.DatabaseInitializationFailed:
					detectedError = ErrorType.DatabaseInitializationFailed;
					SetStatus(true, new DatabaseUpgradeFailedStatus(Resources.Unsupported_DatabaseStructure_Notification, statusService.StartPendingIcon));
					break;
				default:
					SetStatus(false, new UpgradingStatus(newUpgradeStatus, statusService.ServiceMaintenanceIcons, TimeSpan.FromMilliseconds(1000)));
					break;
			}

			previousUpgradeStatus = newUpgradeStatus;
		}

		/// <summary>
		/// When called off the context menu's thread, the call is re-entered on that thread through
		/// the synchronous Invoke, and the original call returns.
		/// </summary>
		private void SetStatus(bool showBalloonTip, IconStatus status)
		{
			if (contextMenu.InvokeRequired)
			{
				contextMenu.Invoke(new Action(() => SetStatus(showBalloonTip, status)));
				return;
			}

			contextMenu.StartService.Enabled = status.IsStartServiceEnabled;
			contextMenu.StopService.Enabled = status.IsStopServiceEnabled;
			contextMenu.RestartService.Enabled = status.IsRestartServiceEnabled;
			// If the status supplies the same icon array as before, IconAnimator keeps the current
			// animation running.
			iconAnimator.StartAnimation(status.Icons, status.IconAnimationInterval);

			if (status.ToolTip != null)
			{
				// A tooltip without the expected text only logs a warning; it is still applied.
				if (!status.ToolTip.Contains("TELVONEX", StringComparison.OrdinalIgnoreCase))
				{
					Log.Warn($"Status tooltip '{status.ToolTip}' is an unexpected value for status type: '{status.GetType()}'.");
				}
				notifyIcon.Text = status.ToolTip;
				Log.Debug($"Tray icon status changed: {status.ToolTip}");
			}
			else
			{
				Log.Warn($"Status tooltip is null for status type: '{status.GetType()}'.");
			}

			if (showBalloonTip)
			{
				PostWindowsNotification(status.BalloonTip, status.BalloonTipTitle, status.BalloonTipIcon);
			}
		}

		/// <summary>
		/// A blank message or title is rejected with a warning and no balloon is shown. Otherwise
		/// the balloon is shown with a 1000 ms timeout.
		/// </summary>
		private void PostWindowsNotification(string message, string title, ToolTipIcon icon = ToolTipIcon.None)
		{
			if (string.IsNullOrWhiteSpace(message) || string.IsNullOrWhiteSpace(title))
			{
				Log.Warn("Tried to post an invalid notification message.");
				return;
			}

			notifyIcon.BalloonTipTitle = title;
			notifyIcon.BalloonTipText = TextTruncater.Truncate(message, MaximumBalloonTextLength);
			notifyIcon.BalloonTipIcon = icon;
			notifyIcon.ShowBalloonTip(1000);
		}

		private static void ShutdownApplication()
		{
			System.Windows.Application.Current.Shutdown();
		}

		/// <summary>
		/// The checks run in order. Entity Framework with a migration downgrade gives the downgrade
		/// text, and any other Entity Framework case gives the no-path text. Otherwise, audit data
		/// from a version below 168 gives the old-origin text, and a source version above the
		/// target gives the downgrade text. Example: non-Entity Framework data going from 170 to
		/// 160 yields the downgrade text.
		/// </summary>
		private static string GetDatabaseUpgradeErrorText(UpgradeStatus status)
		{
			if (status.IsEntityFramework == true && status.IsMigrationDowngrade == true)
			{
				return Resources.UpgradeUnsupported_Downgrade_Notification;
			}

			if (status.IsEntityFramework == true)
			{
				return Resources.UpgradeUnsupported_NoPath_Notification;
			}

			if (status.DatabaseName == DatabaseName.AuditData && status.FromVersion < 168)
			{
				return Resources.UpgradeUnsupported_OldOrigin_Notification;
			}

			if (status.FromVersion > status.TargetVersion)
			{
				return Resources.UpgradeUnsupported_Downgrade_Notification;
			}

			return Resources.UpgradeUnsupported_NoPath_Notification;
		}

		#region IDisposable

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// A second call does nothing. Removing the handlers stops the status object from calling
		/// into an icon and menu that have already been disposed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					notifyIcon?.Dispose();
					contextMenu?.Dispose();

					if (acsServiceStatus != null)
					{
						acsServiceStatus.StatusChanged -= StatusChanged;
						acsServiceStatus.UpgradeStatusChanged -= UpgradeStatusChanged;
						acsServiceStatus.IncomingPortsBlocked -= IncomingPortsBlocked;
						acsServiceStatus.ServerCertificateExpiration -= ServerCertificateExpiration;
					}
				}
				disposed = true;
			}
		}

		#endregion
	}
}
