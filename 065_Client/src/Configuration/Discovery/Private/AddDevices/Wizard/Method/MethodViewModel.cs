/*
 * Wizard page view model that reports how many cameras and devices were added and lets the user
 * enter an overlay text pattern with a live preview. ApplyWizardDataToPageAsync reads the install
 * result from the shared WizardState to set the counts, the failure flag and which options are
 * shown, and AppendToWizardData writes the site designer flag and the overlay text back. OnLoaded
 * starts a repeating timer whose handler dispatches UpdatePreviewText to the UI thread, and
 * OnUnloaded stops and disposes it. The preview replaces % date and time tokens with the current
 * time, and # tokens with fixed literals or a computed bitrate and frame rate.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Method
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Timers;
    using System.Threading.Tasks;
    using Telvonex.Net;
    using Telvonex.UI.UIDispatcher;
    using Client.Common.UI.Wizard;
    using Client.Properties;
    using CA.Core.Properties;
    using WindowsClientApi.DeviceHandling.Devices;

    internal class MethodViewModel : WizardPageViewModelBase<WizardState>, IMethodViewModel
    {
        public override WizardCancelButtonText CancelButtonText => WizardCancelButtonText.Close;

        // Overlay text used for defaults.
        private const string DefaultOverlayText = @"%F %T";
        private readonly IDispatcherService dispatcherService;

        /// <summary>
        /// Null until the first OnLoaded, recreated on each load and disposed on unload.
        /// </summary>
        private Timer previewTimer;
        /// <summary>
        /// Counts preview refreshes. Every 45th refresh lowers the previewed frame rate from 30 to
        /// 29.7.
        /// </summary>
        private int update;
        /// <summary>
        /// Successfully added cameras plus successful device results. Drives DevicesAddedText.
        /// </summary>
        private int addedDevices;
        /// <summary>
        /// Successfully added cameras only. Decides between the Next and Finish button text.
        /// </summary>
        private int addedCameras;

        public MethodViewModel(IDispatcherService dispatcherService)
        {
            this.dispatcherService = dispatcherService;
            // Going through the setter already runs UpdatePreviewText, so the preview has text
            // before the timer starts.
            this.OverlayText = DefaultOverlayText;
        }

        public override string Title => Resources.MethodViewModel_Title;

        public override string TelemetryName
        {
            get { return Common.Telemetering.UserInteractionTelemetryResources.InstallMethod; }
        }

        /// <summary>
        /// Next when at least one camera was added or the wizard is in site designer mode.
        /// Otherwise the wizard ends here with Finish.
        /// </summary>
        public override WizardNextButtonText NextButtonText => addedCameras >= 1 || this.IsSiteDesigner ? WizardNextButtonText.Next : WizardNextButtonText.Finish;

        /// <summary>
        /// Going back is allowed only when something failed, so the user can retry.
        /// </summary>
        public override bool CanNavigateToPrevious => this.HasUnsuccessfulDevices;

        public bool IsSiteDesigner
        {
            get { return Get<bool>(); }

            set { Set(value); }
        }

        public string OverlayText
        {
            get { return Get<string>(); }

            set
            {
                Set(value);
                // Refreshes the preview on every edit instead of waiting for the next timer tick.
                this.UpdatePreviewText();
            }
        }

        public string OverlayPreviewText
        {
            get { return Get<string>(); }

            set { Set(value); }
        }

        public bool EnableOverlay
        {
            get { return Get<bool>(); }

            set { Set(value); }
        }

        public bool ShowEnableOverlay
        {
            get { return Get<bool>(); }

            set { Set(value); }
        }

        public bool ShowUseHostnameCheckbox
        {
            get { return Get<bool>(); }

            set { Set(value); }
        }

        public bool HasUnsuccessfulDevices
        {
            get { return Get<bool>(); }

            private set { Set(value); }
        }

        public string DevicesAddedText
        {
            get
            {
                // Exactly one gives the singular text and zero gives an empty string. A count of 3
                // formats the plural resource with 3.
                if (this.addedDevices == 1)
                {
                    return Resources.SetupWizard_OneDeviceWasAdded;
                }

                return addedDevices <= 1 ? string.Empty : Client.Properties.ResourcesExtension.FormatUI(Resources.SetupWizard_SeveralDevicesWasAdded, new object[] { this.addedDevices });
            }
        }

        public override void OnLoaded()
        {
            // Dispose the timer if it exists, and create a new one
            if (this.previewTimer != null)
            {
                // Disposing the previous timer keeps two timers from updating the preview if the
                // page is loaded twice.
                this.previewTimer.Dispose();
            }

            this.previewTimer = new Timer();
            // 100 ms, so about ten preview refreshes per second.
            this.previewTimer.Interval = 100;
            this.previewTimer.Elapsed += this.OnTimerInterval;

            // The timer repeats instead of executing once
            this.previewTimer.AutoReset = true;

            // Start the timer
            this.previewTimer.Enabled = true;
        }

        public override void OnUnloaded()
        {
            // Requires OnLoaded to have run, since the timer is created only there.
            this.previewTimer.Stop();
            this.previewTimer.Dispose();

            base.OnUnloaded();
        }

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            this.ShouldUseHostnameCheckboxBeShown(wizardState);

            this.ShouldEnableOverlayBeShown(wizardState);

            // Example: 1 of 2 selected cameras added and 2 of 3 device results successful gives
            // addedDevices 3 and addedCameras 1, and HasUnsuccessfulDevices is true because one
            // device failed and 1 is less than 2.
            this.addedDevices = wizardState.Result.CamerasSuccessfullyAdded.Count()
                                + wizardState.Result.DeviceResults.Count(d => d.Result == DeviceOperationResult.Success);
            this.addedCameras = wizardState.Result.CamerasSuccessfullyAdded.Count();
            this.HasUnsuccessfulDevices = wizardState.Result.DeviceResults.Any(r => r.Result != DeviceOperationResult.Success) || wizardState.Result.CamerasSuccessfullyAdded.Count() < wizardState.Cameras.Count();

            // The flag is taken from the state only when moving forward, so coming back to this
            // page keeps the user's choice.
            if (direction == WizardDirection.Forward)
            {
                this.IsSiteDesigner = wizardState.IsSiteDesigner;
            }

            return Task.CompletedTask;
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            wizardState.IsSiteDesigner = IsSiteDesigner;

            // The overlay text is written only when enabled and non-empty. Otherwise
            // WizardState.OverlayText keeps its earlier value, which is null by default.
            if (this.EnableOverlay && !string.IsNullOrEmpty(this.OverlayText))
            {
                wizardState.OverlayText = this.OverlayText;
            }
        }

        private void UpdatePreviewText()
        {
            this.update++;
            var now = DateTime.Now;
            var text = this.OverlayText;
            // Ticks are 100 ns units, so dividing by 10,000,000 gives seconds.
            var timeInSecond = (double)now.Ticks / 10000000;
            // The sine swings the bitrate between 200 and 2248 as time passes.
            var bitrate = 200 + ((1 + Math.Sin(timeInSecond)) * 1024);
            var fps = 30 + (this.update % 45 == 0 ? -0.3 : 0);

            // The replacements are applied one after another to the rewritten string and are
            // case-sensitive, so "%x" and "%X" are different tokens. "%D" and "%x" produce the
            // same format, as do "%T" and "%X".
            text = text.Replace("%c", now.ToString("F", CultureInfo.InvariantCulture), StringComparison.InvariantCulture);     // Preferred date and time representation.
            text = text.Replace("%D", now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture), StringComparison.InvariantCulture);
            text = text.Replace("%F", now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), StringComparison.InvariantCulture); // Date (ISO 8601 format) (equivalent to %Y-%m-%d))
            text = text.Replace("%x", now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture), StringComparison.InvariantCulture);     // Date in the locale’s format
            text = text.Replace("%p", now.ToString("tt", CultureInfo.InvariantCulture), StringComparison.InvariantCulture);
            text = text.Replace("%r", now.ToString("h:mm:ss tt", CultureInfo.InvariantCulture), StringComparison.InvariantCulture); // Long time format
            text = text.Replace("%R", now.ToString("h:mm", CultureInfo.InvariantCulture), StringComparison.InvariantCulture); // No secs time format
            text = text.Replace("%T", now.ToString("T", CultureInfo.InvariantCulture), StringComparison.InvariantCulture);
            text = text.Replace("%X", now.ToString("T", CultureInfo.InvariantCulture), StringComparison.InvariantCulture);
            text = text.Replace("%z", now.ToString("zzz", CultureInfo.InvariantCulture), StringComparison.InvariantCulture);     // Time zone in the locale’s format
            // Always replaced with the literal "GMT", whatever the local zone.
            text = text.Replace("%Z", "GMT", StringComparison.InvariantCulture); // Time zone name in the locale’s format

            // Network tokens always get the same fixed literals.
            text = text.Replace("#i", "10.13.24.88", StringComparison.InvariantCulture);
            text = text.Replace("#m", "77:F8:26", StringComparison.InvariantCulture);
            text = text.Replace("#M", "00:40:8C:77:F8:26", StringComparison.InvariantCulture);
            text = text.Replace("#n", "telvonex-00408c77f826", StringComparison.InvariantCulture);

            // Example: a bitrate of 1224.0 gives "#b" as 1224 and "#B" as 1224/1024, formatted
            // with two decimals as 1.20.
            text = text.Replace("#b", ((int)bitrate).ToString(CultureInfo.InvariantCulture), StringComparison.InvariantCulture);
            text = text.Replace("#B", (bitrate / 1024.0).ToString("F", CultureInfo.InvariantCulture), StringComparison.InvariantCulture);
            // "#r" shows 30.00 or 29.70, while "#R" truncates to 30 or 29.
            text = text.Replace("#r", fps.ToString("F", CultureInfo.InvariantCulture), StringComparison.InvariantCulture);
            text = text.Replace("#R", ((int)fps).ToString(CultureInfo.InvariantCulture), StringComparison.InvariantCulture);
            text = text.Replace("#v", "1", StringComparison.InvariantCulture);

            this.OverlayPreviewText = text;
        }

        private void ShouldUseHostnameCheckboxBeShown(WizardState wizardState)
        {
            // The hostname checkbox is shown when any selected device or camera uses a
            // communication mode other than IpLanAddress.
            var showUseHostnameCheckbox = wizardState.Devices.Any(device => device.Device.DeviceConnection.CommunicationMode != CommunicationMode.IpLanAddress) || wizardState.Cameras.Any(camera => camera.Device.DeviceConnection.CommunicationMode != CommunicationMode.IpLanAddress);

            this.ShowUseHostnameCheckbox = showUseHostnameCheckbox;
        }

        private void ShouldEnableOverlayBeShown(WizardState wizardState)
        {
            // The overlay option is shown only if at least one camera uses the Legacy API mode.
            var showEnableOverlay = wizardState.Cameras.Any(c => c.Device.ApiMode == ApiMode.Legacy);
            this.ShowEnableOverlay = showEnableOverlay;
        }

        private void OnTimerInterval(object sender, ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so the preview update, which sets a bound
            // property, is dispatched to the UI thread.
            this.dispatcherService.DispatchOnUIThread(this.UpdatePreviewText);
        }
    }
}
