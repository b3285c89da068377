/*
 * Drives the additional settings page of the file creation wizard, where stream profiles and VMD
 * windows are switched on or off as a whole. Forward entry copies the source's support flags from
 * the wizard state and clears both check boxes. When the page is left, it writes either all
 * available items or empty lists back to the state. At least one box must be checked to move on.
 */
using Client.Common.Telemetering;
using Client.Common.UI.Wizard;
using Client.Properties;
using System.Collections.Generic;
using System.Threading.Tasks;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.StreamProfiles;

namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Configure.Additional
{
   internal class AdditionalSettingsControlViewModel : WizardPageViewModelBase<WizardState>, IAdditionalSettingsControlViewModel
   {
      public override string Title => Resources.SelectConfiguration_Additional_Settings_Title;

      public override string TelemetryName => UserInteractionTelemetryResources.AdditionalSettingsControl;

      public bool IsSourceSupportingStreamProfiles
      {
         get => Get<bool>();
         private set => Set(value);
      }

      public bool IsSourceSupportingVmdOrStreamProfiles
      {
         get => Get<bool>();
         private set => Set(value);
      }

      public bool IsStreamProfilesChecked
      {
         get => Get<bool>();
         set => Set(value);
      }

      public bool IsSourceSupportingVmd
      {
         get => Get<bool>();
         private set => Set(value);
      }

      public bool IsVmdWindowsChecked
      {
         get => Get<bool>();
         set => Set(value);
      }

      public override bool CanNavigateToNext
      {
         get => IsStreamProfilesChecked || IsVmdWindowsChecked;
      }

      public string InformationMessage
      {
         get => Get<string>();
         set => Set(value);
      }

      public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
      {
         // Going back to this page skips this reset, so the earlier check states and flags stay as
         // they were.
         if (direction == WizardDirection.Forward)
         {
            this.IsSourceSupportingStreamProfiles = wizardState.StreamProfiles.IsSourceSupportingStreamProfiles;
            this.IsStreamProfilesChecked = false;

            this.IsSourceSupportingVmd = wizardState.VmdWindows.IsSourceSupportingVmd;
            this.IsVmdWindowsChecked = false;

            // The combined flag controls the message: if both support flags are false, it is false
            // and the not-supported text is set; otherwise the message is left unchanged.
            this.IsSourceSupportingVmdOrStreamProfiles = this.IsSourceSupportingVmd || this.IsSourceSupportingStreamProfiles;
            if (this.IsSourceSupportingVmdOrStreamProfiles == false)
            {
               this.InformationMessage = Resources.ConfigurationWizard_AdditionSettings_NotSupported;
            }
         }

         return Telvonex.Core.Threading.TaskBuilder.FromIsCompleted();
      }

      public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
      {
         // An unchecked box stores a new empty list instead of the available profiles; the page
         // offers no per-item choice, so it takes all or nothing.
         wizardState.StreamProfiles.Selected = this.IsStreamProfilesChecked
            ? wizardState.StreamProfiles.Available
            : new List<StreamProfileDto>();
         wizardState.StreamProfiles.IsChecked = this.IsStreamProfilesChecked;

         // The single VMD check box controls both the VMD1 windows and the ACAP VMD configurations
         // below.
         wizardState.VmdWindows.SelectedVmd1 = this.IsVmdWindowsChecked
            ? wizardState.VmdWindows.AvailableVmd1
            : new List<WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection.Vmd1WindowDto>();
         wizardState.VmdWindows.IsChecked = this.IsVmdWindowsChecked;

         wizardState.VmdWindows.SelectedAcapVmd = this.IsVmdWindowsChecked
            ? wizardState.VmdWindows.AvailableAcapVmd
            : new List<WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection.AcapVmdDto>();
      }
   }
}
