/*
 * Declares the data-contract shapes of a site designer recording schedule, and a wizard page shown
 * only in site-designer mode. A schedule pairs an id with an action, and the schedule data holds
 * start and end interval strings for each weekday. The page copies the project name from the
 * wizard state and exposes a filtered camera list. Like the quick configuration page, it flags MAC
 * addresses shared by several camera entries, and it writes nothing back to the wizard state.
 */
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Telvonex.Net;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Properties;

using SiteDesignerRecordingAction = Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.SiteDesignerRecordingAction;

namespace Client.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    [DataContract]
    public class SiteDesignerRecordingSchedule
    {
        /// <summary>
        /// The serialized keys come from the DataMember names, not from the property names.
        /// </summary>
        [DataMember(Name = "scheduleId")]
        public string Id { get; set; }

        [DataMember(Name = "action")]
        public SiteDesignerRecordingAction Action { get; set; }
    }

    [DataContract]
    public class SiteDesignerScheduleInterval
    {
        [DataMember(Name = "start")]
        public string Start { get; set; }

        [DataMember(Name = "end")]
        public string End { get; set; }
    }

    [DataContract]
    public class SiteDesignerScheduleData
    {
        /// <summary>
        /// Each weekday uses a three-letter key and holds a sequence of intervals. Start and End
        /// are plain strings, and no format is enforced here.
        /// </summary>
        [DataMember(Name = "mon")]
        public IEnumerable<SiteDesignerScheduleInterval> Monday { get; set; }

        [DataMember(Name = "tue")]
        public IEnumerable<SiteDesignerScheduleInterval> Tuesday { get; set; }

        [DataMember(Name = "wed")]
        public IEnumerable<SiteDesignerScheduleInterval> Wednesday { get; set; }

        [DataMember(Name = "thu")]
        public IEnumerable<SiteDesignerScheduleInterval> Thursday { get; set; }

        [DataMember(Name = "fri")]
        public IEnumerable<SiteDesignerScheduleInterval> Friday { get; set; }

        [DataMember(Name = "sat")]
        public IEnumerable<SiteDesignerScheduleInterval> Saturday { get; set; }

        [DataMember(Name = "sun")]
        public IEnumerable<SiteDesignerScheduleInterval> Sunday { get; set; }
    }

    internal class SiteDesignerConfigurationViewModel : WizardPageViewModelBase<WizardState>, ISiteDesignerConfigurationViewModel
    {
        #region Models

        public SiteDesignerConfigurationViewModel()
        {
            this.Cameras = new List<IDiscoveredDeviceViewModel>();
        }

        public override string Title
        {
            get { return Resources.SiteDesignerConfigurationViewModel_Title; }
        }

        public override WizardNextButtonText NextButtonText
        {
            get { return WizardNextButtonText.Install; }
        }

        public IEnumerable<IDiscoveredDeviceViewModel> Cameras
        {
            get => Get<IEnumerable<IDiscoveredDeviceViewModel>>();
            set => Set(value, nameof(Cameras));
        }

        public string ProjectName
        {
            get => Get<string>();
            set => Set(value, nameof(ProjectName));
        }

        public bool IsVmdMultiConfigurationTextShown
        {
            get => Get<bool>();
            set => Set(value, nameof(IsVmdMultiConfigurationTextShown));
        }

        #endregion

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            // The page is skipped unless the wizard is in site-designer mode with at least one
            // camera.
            if (!wizardState.IsSiteDesigner || !wizardState.Cameras.Any())
            {
                IsSkipped = true;
                return Task.CompletedTask;
            }

            IsSkipped = false;
            this.ProjectName = wizardState.ProjectName;
            // Lists only Api2012 devices that are neither view areas nor UnknownIoReplacement
            // products. Where is deferred, so the filter runs again over wizardState.Cameras each
            // time Cameras is enumerated.
            this.Cameras = wizardState.Cameras.Where(cam => cam.Device.ApiMode == ApiMode.Api2012 && !cam.Device.IsViewArea && cam.Device.ProductType != WindowsClientApi.DeviceHandling.Devices.ProductType.UnknownIoReplacement);

            // Uses the same rule as the quick page. It is computed over all cameras, not over the
            // filtered list.
            IsVmdMultiConfigurationTextShown =
                wizardState.Cameras.GroupBy(c => c.MacAddress).Any(group => group.Count() > 1 && !group.First().HasMultipleViewAreas);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Empty because this page only displays data.
        /// </summary>
        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
        }
    }
}
