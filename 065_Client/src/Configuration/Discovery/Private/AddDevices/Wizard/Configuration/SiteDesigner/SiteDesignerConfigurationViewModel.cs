/*
 * View model for a wizard page that lists the cameras and devices added earlier, so a site
 * designer device can be chosen for each camera. ApplyWizardDataToPageAsync reads the shared
 * WizardState when the page is shown. It either marks the page skipped, or copies the project
 * name, builds the device list and sets the VMD hint flag. The Devices setter moves
 * PropertyChanged handlers from the old list to the new one. Each SelectedSiteDesignerDevice
 * change then re-raises NextButtonText, switching the button between Next and Finish. OnUnloaded
 * detaches the handlers, and AppendToWizardData writes nothing back.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Net;
using Client.Common.Telemetering;
using Client.Common.UI.Wizard;
using Client.Properties;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    internal class SiteDesignerConfigurationViewModel : WizardPageViewModelBase<WizardState>,
        ISiteDesignerConfigurationViewModel
    {
        public SiteDesignerConfigurationViewModel()
        {
            Devices = new List<IDiscoveredDeviceViewModel>();
        }

        /// <inheritdoc />
        public override string Title => Resources.SiteDesignerConfigurationViewModel_Title;

        /// <inheritdoc />
        public override string TelemetryName => UserInteractionTelemetryResources.SiteDesignerConfiguration;

        /// <inheritdoc />
        public override WizardNextButtonText NextButtonText
        {
            get
            {
                // Null entries and non-camera devices are ignored. For example, two cameras with
                // one still on NullDevice give Next, and an empty list also gives Next. A list
                // holding only non-camera devices gives Finish, because All over no cameras is
                // true.
                if (Devices == null || Devices.Count == 0 ||
                    !Devices.Where(d => d != null && d.IsCamera).All(d => d.SelectedSiteDesignerDevice != SiteDesignerDevice.NullDevice))
                {
                    return WizardNextButtonText.Next;
                }
                return WizardNextButtonText.Finish;
            }
        }

        /// <summary>
        /// Gets or sets the list of devices to be displayed.
        /// </summary>
        public List<IDiscoveredDeviceViewModel> Devices
        {
            get => Get<List<IDiscoveredDeviceViewModel>>();
            set
            {
                // Unsubscribe from previous devices
                var previousDevices = Get<List<IDiscoveredDeviceViewModel>>();
                // The old list must be read before Set replaces it, or its handlers could not be
                // removed. Assigning the same list again first detaches and then reattaches, so no
                // device ends up with two handlers.
                if (previousDevices != null)
                {
                    foreach (var device in previousDevices)
                    {
                        if (device != null)
                        {
                            device.PropertyChanged -= OnDevicePropertyChanged;
                        }
                    }
                }

                Set(value);

                // Subscribe to new devices
                if (value != null)
                {
                    foreach (var device in value)
                    {
                        if (device != null)
                        {
                            device.PropertyChanged += OnDevicePropertyChanged;
                        }
                    }
                }

                // NextButtonText is computed, so it has to be announced here. Only entries present
                // at assignment get a handler, so items added to the list later do not update the
                // button.
                OnPropertyChanged(nameof(NextButtonText));
            }
        }

        /// <summary>
        /// Gets or sets the SiteDesigner project name.
        /// </summary>
        public string ProjectName
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show VMD multi-configuration text.
        /// </summary>
        public bool IsVmdMultiConfigurationTextShown
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <inheritdoc />
        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            // The skip test reads wizardState.Cameras and Devices, but the list below comes from
            // Result. If Result is null, the page still shows, with an empty list and a Next
            // button.
            if (!wizardState.IsSiteDesigner || (!wizardState.Cameras.Any() && !wizardState.Devices.Any()))
            {
                // The early return leaves ProjectName, Devices and the VMD flag as they were set
                // on any earlier visit.
                IsSkipped = true;
                return Task.CompletedTask;
            }

            IsSkipped = false;
            ProjectName = wizardState.ProjectName;

            // A new list each time makes the setter swap handlers and re-raise NextButtonText.
            var devices = new List<IDiscoveredDeviceViewModel>();
            
            // Include cameras with a supported API mode
            if (wizardState.Result?.AddedCameras != null)
            {
                // Only cameras in Telvonex or ONVIF API mode are listed; others and entries without a
                // device are left out.
                devices.AddRange(wizardState.Result.AddedCameras
                    .Where(cam => cam?.Device != null && 
                        (cam.Device.ApiMode == ApiMode.Telvonex || cam.Device.ApiMode == ApiMode.Onvif)));
            }

            // Include other devices
            if (wizardState.Result?.AddedDevices != null)
            {
                // Other devices are added without any API mode filter; only null entries are
                // dropped.
                devices.AddRange(wizardState.Result.AddedDevices.Where(d => d != null));
            }

            Devices = devices;

            // Only the first camera of each MAC group is checked. Two cameras sharing MAC A, with
            // the first lacking multiple view areas, give true. If the first has them, the result
            // is false whatever the second has.
            IsVmdMultiConfigurationTextShown =
                wizardState.Cameras.GroupBy(c => c.MacAddress)
                    .Any(group => group.Count() > 1 && !group.First().HasMultipleViewAreas);

            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
        }

        /// <inheritdoc />
        public override void OnUnloaded()
        {
            base.OnUnloaded();

            // Unsubscribe from all device property changes to prevent memory leaks
            if (Devices != null)
            {
                // Devices is kept after unload. Handlers come back only when Devices is assigned
                // again, as ApplyWizardDataToPageAsync does.
                foreach (var device in Devices)
                {
                    if (device != null)
                    {
                        device.PropertyChanged -= OnDevicePropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Handles property changes on device viewmodels to update the next button state.
        /// </summary>
        private void OnDevicePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Changes to IsCamera or other properties do not re-raise NextButtonText.
            if (e.PropertyName == nameof(IDiscoveredDeviceViewModel.SelectedSiteDesignerDevice))
            {
                OnPropertyChanged(nameof(NextButtonText));
            }
        }
    }
}
