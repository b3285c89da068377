/*
 * Drives the siren-and-light action editor in the rule actions dialog. Initialization picks the
 * model to edit or creates one, fills Devices from the device cache, and then selects a device.
 * Each device selection fetches that device's profiles from the server on the UI thread and
 * preselects one. On/off is picked as a localized string and mapped to a bool. Once validation
 * passes, the selected device, profile and flags are copied into the model that is returned to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Common;
using Client.Common.Cache.Devices;
using Client.Common.Telemetering;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Private;
using Client.Management.Common.Devices;
using WindowsClientApi.Common;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.SirenAndLight
{
    /// <summary>
    /// Device, profile and on/off choices live in bound properties, and SirenAndLightActionModel is
    /// written only when validation succeeds.
    /// </summary>
    internal class SirenAndLightActionViewModel : StandardSelectableActionViewModelBase
    {
        private readonly IDeviceCacheService deviceCacheService;
        private readonly ISirenAndLightService sirenAndLightService;
        private readonly IDispatcherService dispatcherService;
        private readonly IProgressService progressService;

        public IConcurrentObservableCollection<DeviceModel> Devices { get; } = new ConcurrentObservableCollection<DeviceModel>();
        public IConcurrentObservableCollection<SirenAndLightProfileModel> Profiles { get; } = new ConcurrentObservableCollection<SirenAndLightProfileModel>();
        /// <summary>
        /// Holds the two localized choices; SelectedOnOff is compared against these same resource
        /// strings.
        /// </summary>
        public IConcurrentObservableCollection<string> OnOffList { get; } = new ConcurrentObservableCollection<string>
        {
            Properties.Resources.On,
            Properties.Resources.Off,
        };

        public SirenAndLightActionViewModel(
            IDeviceCacheService deviceCacheService,
            ISirenAndLightService sirenAndLightService,
            IDispatcherService dispatcherService,
            IProgressService progressService
        )
            : base(
                Properties.Resources.SelectActionsDialog_SirenAndLight,
                Properties.Resources.SelectActionsDialog_SirenAndLight,
                Properties.Resources.SelectActionsDialog_SirenAndLightActionDescription,
                ActionType.SirenAndLight,
                "siren_and_light",
                UserInteractionTelemetryResources.SirenAndLight,
                "create-siren-and-light-actions"
            )
        {
            this.deviceCacheService = deviceCacheService;
            this.sirenAndLightService = sirenAndLightService;
            this.dispatcherService = dispatcherService;
            this.progressService = progressService;
        }

        public SirenAndLightActionModel SirenAndLightActionModel
        {
            get => Get<SirenAndLightActionModel>();
            set => Set(value);
        }

        /// <summary>
        /// Setting a device also reloads Profiles, so SirenAndLightActionModel must already be
        /// assigned, because the reload reads its ProfileName.
        /// </summary>
        public DeviceModel? SelectedDevice
        {
            get => Get<DeviceModel>();
            set
            {
                Set(value);
                // A property setter cannot await, so the dispatched task is handed to
                // CrashOnFaulted instead of being awaited.
                dispatcherService.DispatchOnUIThread(() => UpdateProfilesAsync()).CrashOnFaulted();
            }
        }

        public SirenAndLightProfileModel? SelectedProfile
        {
            get => Get<SirenAndLightProfileModel>();
            set => Set(value);
        }

        public string? SelectedOnOff
        {
            get => Get<string>();
            set
            {
                Set(value);
                // Only an exact match with the On resource gives true, so null or Off both leave
                // the profile deactivated.
                ActivateProfile = value == Properties.Resources.On;
            }
        }

        public bool ActivateProfile
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool UseTriggerDuration
        {
            get => Get<bool>();
            set => Set(value);
        }

        public override void Refresh(AggregatedRuleModel rule, IEnumerable<DeviceActionCapabilitiesDto> capabilities)
        {
            // Only visibility depends on capabilities: the action shows if any device reports
            // siren-and-light support.
            IsVisible = capabilities.Any(capability => capability.IsSirenAndLight);
        }

        public override Task<(bool IsValid, ActionModel? ActionModel)> TryGetAndValidateAsync(AggregatedRuleModel parentRule, IEnumerable<DeviceActionCapabilitiesDto> capabilities)
        {
            // On failure the model goes back unchanged, together with false.
            if (!Validate())
            {
                return Task.FromResult<(bool, ActionModel?)>((false, SirenAndLightActionModel));
            }

            // OnValidate has already guaranteed that both selections are non-null here.
            SirenAndLightActionModel.DeviceId = SelectedDevice.Id;
            SirenAndLightActionModel.ProfileName = SelectedProfile.Name;
            SirenAndLightActionModel.UseTriggerDuration = UseTriggerDuration;
            SirenAndLightActionModel.ActivateProfile = ActivateProfile;

            return Task.FromResult<(bool, ActionModel?)>((true, SirenAndLightActionModel));
        }

        protected override bool OnValidate()
        {
            // A device with no profiles, or with a saved profile name that is no longer fetched,
            // leaves SelectedProfile null and fails this check.
            return SelectedDevice is not null &&
                SelectedProfile is not null;
        }

        protected override Task InitializeInternalAsync(AggregatedRuleModel parentRule, ActionModel? modelToEdit, IEnumerable<DeviceActionCapabilitiesDto> capabilities, int? defaultSelectedCameraId)
        {
            // A missing model, or one of another action type, is replaced by an empty model bound
            // to this ServerId.
            SirenAndLightActionModel = modelToEdit as SirenAndLightActionModel ?? new SirenAndLightActionModel(null, null, ServerId, null, null);

            // Devices must be filled first, because a model without a saved device falls back to
            // its first entry.
            RefreshDevices(capabilities);

            // A saved device is looked up in the whole device cache, not in the filtered Devices
            // list.
            SelectedDevice = SirenAndLightActionModel.DeviceId.HasValue
                ? deviceCacheService.FindById(new DeviceId(SirenAndLightActionModel.DeviceId.Value, ServerId))
                : Devices.FirstOrDefault();

            SelectedOnOff = SirenAndLightActionModel.ActivateProfile
                ? Properties.Resources.On
                : Properties.Resources.Off;

            UseTriggerDuration = SirenAndLightActionModel.UseTriggerDuration;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs inside a progress dialog; exceptions are registered to show the profile-fetch error
        /// message.
        /// </summary>
        private async Task UpdateProfilesAsync()
        {
            await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.EnableExceptionHandling = true;
                model.Title = Properties.Resources.SelectActionsDialog_SirenAndLight;
                model.Message = Properties.Resources.SirenAndLight_FetchProfileProgressMessage;
                model.AddErrorMessage<Exception>(Properties.Resources.SirenAndLight_FailedToGetProfilesExceptionMessage);
                // Clearing before the null check means that deselecting a device empties the
                // profile list.
                Profiles.Clear();
                if(SelectedDevice?.Id is null)
                {
                    return;
                }

                var profilesList = await sirenAndLightService.GetProfilesAsync(new IdDto(ServerId, SelectedDevice.Id.Value), ct);
                foreach (var profile in profilesList)
                {
                    Profiles.Add(new SirenAndLightProfileModel(profile));
                }

                // The saved name wins. For example, if ProfileName is "Night" and the fetched
                // profiles are "Day" and "Night", "Night" is selected. With no saved name, the
                // first profile is used, or null when the list is empty.
                SelectedProfile = !string.IsNullOrEmpty(SirenAndLightActionModel.ProfileName)
                    ? Profiles.FirstOrDefault(p => p.Name == SirenAndLightActionModel.ProfileName)
                    : Profiles.FirstOrDefault();
            }, UserInteractionTelemetryResources.AddActionButtonDialog);
        }

        /// <summary>
        /// Keeps only cached devices on this server whose Id matches a capability flagged
        /// IsSirenAndLight. A device on server 1 with Id 7 is included only if ServerId is 1 and
        /// some siren-and-light capability has DeviceId.Id 7.
        /// </summary>
        private void RefreshDevices(IEnumerable<DeviceActionCapabilitiesDto> capabilities)
        {
            Devices.Clear();
            var availableDevices = deviceCacheService.DeviceList
                .Where(d => d.ServerId == ServerId)
                .Where(d => capabilities.Any(v => v.IsSirenAndLight && v.DeviceId.Id == d.Id))
                .ToList();

            Devices.AddRange(availableDevices);
        }
    }
}
