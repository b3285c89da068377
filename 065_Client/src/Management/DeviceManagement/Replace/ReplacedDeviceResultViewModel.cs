/*
 * Last page of the replace wizard, showing the outcome. ApplyWizardDataToPageAsync reads the
 * replaced device, the new device and the result from the shared state and writes nothing back.
 * The Back and Cancel buttons are hidden, Back is also disabled, and the next button reads Close.
 */
using Client.Common.UI.Wizard;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using System.Threading.Tasks;

namespace Client.Management.DeviceManagement.Replace
{
    internal class ReplacedDeviceResultViewModel : WizardPageViewModelBase<ReplaceWizardState>, IReplacedDeviceResultViewModel
    {
        public DeviceViewModel OldDevice { get; set; }
        public DeviceViewModel NewDevice { get; set; }

        public override WizardNextButtonText NextButtonText
        {
            get { return WizardNextButtonText.Close; }
        }

        public override bool CanNavigateToPrevious {
            get { return false; }
        }

        public override bool ShowBackButton {
            get { return false; }
        }

        public override string Title
        {
            get { return Resources.Device_Replace_SuccessTitle; }
        }

        public override string TelemetryName { get; }

        public override bool CanCancelWizard
        {
            get { return true; }
        }

        public override bool ShowCancelButton
        {
            get { return false; }
        }

        public bool IsSuccessful
        {
            get { return this.Get<bool>(nameof(IsSuccessful)); }
            set { this.Set(value, nameof(IsSuccessful)); }
        }


        public override Task ApplyWizardDataToPageAsync(ReplaceWizardState wizardState, WizardDirection direction)
        {
            // The old side is taken from ReplacedDevice, not from the state's OldDevice.
            this.OldDevice = wizardState.ReplacedDevice;
            this.NewDevice = wizardState.NewDevice;
            // Unknown and ErrorVideoView both count as not successful.
            this.IsSuccessful = wizardState.Result == ReplaceDeviceResult.Successful;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Empty, as this final page adds nothing to the state.
        /// </summary>
        public override void AppendToWizardData(ReplaceWizardState wizardState, WizardDirection direction)
        {
        }

    }
}
