/*
 * Drives the dialog announcing a newer version. It shows the version message, loads the release
 * notes into the embedded browser, and offers commands that open the installer download or the
 * release notes in an external browser. Download requests also send a telemetry event.
 */
using Client.Configuration.ConnectedServices.HealthMonitoring;
using System;
using System.Windows.Input;
using CA.Core;
using CA.Core.FeatureToggling;
using CA.Core.Properties;
using CA.Core.Telemetering;
using Client.Common.UI.Controls.Web;
using Client.Common.Web;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate
{
	public class SystemUpdateInfoDialogViewModel : DialogViewModelBase
	{
		readonly Uri installerDownloadUri = null;
		readonly Uri releaseNotesUri = null;
		readonly string availableUpdateVersion = null;
		readonly IBrowserStarter browserStarter = null;

		public SystemUpdateInfoDialogViewModel(Uri installerDownloadUri, Uri releaseNotesUri, string availableUpdateVersion, IWebBrowserViewModel webBrowserViewModel, IBrowserStarter browserStarter)
		{
			this.installerDownloadUri = installerDownloadUri;
			this.releaseNotesUri = releaseNotesUri;
			this.availableUpdateVersion = availableUpdateVersion;
			this.browserStarter = browserStarter;

			WebBrowserViewModel = webBrowserViewModel;
			DownloadFileCommand = new RelayCommand(OpenDownloadUri);
			OpenReleaseNotesCommand = new RelayCommand(OpenReleaseNotesUri);
			// The embedded browser is pointed at the release notes as soon as the dialog model is
			// created.
			WebBrowserViewModel.Address = releaseNotesUri.ToString();
		}

		public string SystemUpdateMessage
		{
			get
			{
				// The version text is formatted into the Pro or the standard message, chosen by
				// ACSPUI.
				return DevelopmentFeatures.ACSPUI ? Properties.Resources.PribeVo_Update_Message_Pro.FormatUI(availableUpdateVersion) : Properties.Resources.PribeVo_Update_Message.FormatUI(availableUpdateVersion);
			}
		}

		public ICommand DownloadFileCommand { get; }
		public ICommand OpenReleaseNotesCommand { get; }

		public IWebBrowserViewModel WebBrowserViewModel { get; }

		void OpenDownloadUri()
		{
			// The result of TryStartBrowser is not checked, so the telemetry below is sent either
			// way.
			browserStarter.TryStartBrowser(installerDownloadUri);
			NewAcsVersionDownloadedTelemetry();
		}

		void OpenReleaseNotesUri()
		{
			browserStarter.TryStartBrowser(releaseNotesUri);
		}

		void NewAcsVersionDownloadedTelemetry()
		{
			// The download event carries the offered version as its NewClientVersion property.
			var telemetryProperties = new System.Collections.Generic.Dictionary<TelemetryProperty, string> { [TelemetryProperty.NewClientVersion] = availableUpdateVersion };
			Telemetry.Event(TelemetryCategory.UpgradeCheck, "NewAcsVersionDownloadedFromClient", telemetryProperties);
		}
	}
}
