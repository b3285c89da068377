/*
 * Wizard page where the user chooses, for each of four image-health conditions (blocked,
 * redirected, blurred, underexposed), whether to raise an alarm and whether to send a mobile
 * notification. Each toggle's setter writes straight into the default camera configuration user
 * settings. Before the page is shown, ApplyWizardDataToPageAsync keeps only added cameras that
 * have an id and support image health. If none remain, the page is skipped; otherwise the toggles
 * are loaded from the settings. Nothing is written back into the wizard state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using Client.Common.UI.Wizard;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Quick
{
    /// <summary>
    /// Interaction logic for ImageHealthConfigurationView.xaml
    /// </summary>
    public partial class ImageHealthConfigurationView : UserControl
    {
        public ImageHealthConfigurationView()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// View model behind the page; all eight toggles follow the same write-through pattern.
    /// </summary>
    internal class ImageHealthConfigurationViewModel : WizardPageViewModelBase<WizardState>, IImageHealthConfigurationViewModel
    {
        /// <summary>
        /// Settings store the toggles are loaded from and saved to; it is the only place the user's
        /// choices end up.
        /// </summary>
        private readonly IDefaultCameraConfigurationUserSettings userSettings;

        /// <summary>
        /// Result of the most recent ApplyWizardDataToPageAsync call; here it is used only to
        /// decide whether the page is skipped.
        /// </summary>
        private IList<IDiscoveredDeviceViewModel> addedCameras;
        public bool UseBlockedRaiseAlarm
        {
            get => Get<bool>();
            set
            {
                // The settings are updated before Set, so a change is saved as soon as the user
                // toggles it, even if the wizard is later cancelled.
                this.userSettings.UseImageHealthBlockedRaiseAlarm = value;
                Set(value);
            }
        }

        public bool UseRedirectedRaiseAlarm
        {
            get => Get<bool>();
            set
            {
                this.userSettings.UseImageHealthRedirectedRaiseAlarm = value;
                Set(value);
            }
        }

        public bool UseBlurredRaiseAlarm
        {
            get => Get<bool>();
            set
            {
                this.userSettings.UseImageHealthBlurredRaiseAlarm = value;
                Set(value);
            }
        }

        public bool UseUnderexposedRaiseAlarm
        {
            get => Get<bool>();
            set
            {
                this.userSettings.UseImageHealthUnderexposedRaiseAlarm = value;
                Set(value);
            }
        }

        public bool UseBlockedMobileNotification
        {
            get => Get<bool>();
            set
            {
                this.userSettings.UseImageHealthBlockedMobileNotification = value;
                Set(value);
            }
        }

        public bool UseRedirectedMobileNotification
        {
            get => Get<bool>();
            set
            {
                this.userSettings.UseImageHealthRedirectedMobileNotification = value;
                Set(value);
            }
        }

        public bool UseBlurredMobileNotification
        {
            get => Get<bool>();
            set
            {
                this.userSettings.UseImageHealthBlurredMobileNotification = value;
                Set(value);
            }
        }

        public bool UseUnderexposedMobileNotification
        {
            get => Get<bool>();
            set
            {
                this.userSettings.UseImageHealthUnderexposedMobileNotification = value;
                Set(value);
            }
        }

        public ImageHealthConfigurationViewModel(IDefaultCameraConfigurationUserSettings userSettings)
        {
            this.userSettings = userSettings;
        }

        public override string Title => Properties.Resources.QuickConfigurationView_ImageHealth;

        public override string TelemetryName => Common.Telemetering.UserInteractionTelemetryResources.ImageHealthConfiguration;
        /// <summary>
        /// No validation is needed, because every combination of toggles is accepted.
        /// </summary>
        public override bool CanNavigateToNext => true;
        public override bool ApplyDataBeforeShown => true;
        public override WizardNextButtonText NextButtonText => WizardNextButtonText.Next;

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            // A null Result or AddedCameras yields an empty list. For example, with three added
            // cameras where one has no CameraIdAfterAdd and another does not support image health,
            // only one camera remains.
            this.addedCameras = (wizardState.Result?.AddedCameras?.ToList() ?? new List<IDiscoveredDeviceViewModel>())
                .Where(camera => camera.CameraIdAfterAdd.HasValue && camera.Device.SupportsImageHealth).ToList();

            // With no eligible camera the page is skipped, and its toggles are not reloaded.
            if (!this.addedCameras.Any())
            {
                this.IsSkipped = true;
                return Task.CompletedTask;
            }

            // Resets the flag, because an earlier call may have skipped this page.
            IsSkipped = false;
            // These assignments go through the setters, so each value is also written back to
            // userSettings unchanged.
            UseBlockedRaiseAlarm = this.userSettings.UseImageHealthBlockedRaiseAlarm;
            UseRedirectedRaiseAlarm = this.userSettings.UseImageHealthRedirectedRaiseAlarm;
            UseBlurredRaiseAlarm = this.userSettings.UseImageHealthBlurredRaiseAlarm;
            UseUnderexposedRaiseAlarm = this.userSettings.UseImageHealthUnderexposedRaiseAlarm;
            UseBlockedMobileNotification = this.userSettings.UseImageHealthBlockedMobileNotification;
            UseRedirectedMobileNotification = this.userSettings.UseImageHealthRedirectedMobileNotification;
            UseBlurredMobileNotification = this.userSettings.UseImageHealthBlurredMobileNotification;
            UseUnderexposedMobileNotification = this.userSettings.UseImageHealthUnderexposedMobileNotification;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Left empty because the setters have already saved every choice to userSettings.
        /// </summary>
        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
        }
    }
}
