/*
 * Configures a siren-and-light rule action. On load it fills Devices with cached devices on the
 * dialog's server that DeviceActionCapabilities marks as siren-and-light, then restores the saved
 * device selection. Each usable device selection looks up the device's capability id and fetches
 * its profile names under a progress dialog, preselecting the saved profile or else the last one.
 * OK writes the device id, the profile name and, for a single manual non-toggle button trigger,
 * the On/Off choice back into SirenAndLightActionModel. Trigger, DeviceActionCapabilities and
 * Action are all read during loading, so they are assigned before the dialog is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Components.Controls;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common;
using Client.Common.Cache.Devices;
using Client.Common.Telemetering;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Rules.RuleHandling.UI.Actions;
using Client.Configuration.Rules.RuleHandling.Private;
using Client.Management.Common.Devices;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;
using ActionModel = Client.Configuration.Rules.RuleHandling.Data.Actions.ActionModel;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    public partial class SirenAndLightActionDialog : ActionDialog
    {
        private readonly IDeviceCacheService deviceCacheService;
        private readonly ISirenAndLightService sirenAndLightService;
        private readonly IProgressService progressService;

        /// <summary>
        /// Services come from the ServiceLocator, so the dialog can be created with its
        /// parameterless constructor.
        /// </summary>
        public SirenAndLightActionDialog()
        {
            deviceCacheService = ServiceLocator.Get<IDeviceCacheService>();
            sirenAndLightService = ServiceLocator.Get<ISirenAndLightService>();
            progressService = ServiceLocator.Get<IProgressService>();
            InitializeComponent();
        }

        /// <summary>
        /// Maps the base ActionModel onto the dependency-backed SirenAndLightAction; the as cast
        /// stores null for any other action type.
        /// </summary>
        public override ActionModel Action
        {
            get => SirenAndLightAction;
            set => SirenAndLightAction = value as SirenAndLightActionModel;
        }

        public ConcurrentObservableCollection<TriggerModel> Trigger { get; set; }
        public IEnumerable<DeviceActionCapabilitiesDto> DeviceActionCapabilities { get; set; }

        /// <summary>
        /// Backs the Devices property even though it is registered under the name
        /// SirenAndLightList.
        /// </summary>
        public static readonly DependencyProperty SirenAndLightListProperty = DependencyProperty.Register(
            "SirenAndLightList", typeof(ListCollectionView), typeof(SirenAndLightActionDialog));

        public static readonly DependencyProperty ProfileListProperty = DependencyProperty.Register(
            nameof(ProfileList), typeof(ListCollectionView), typeof(SirenAndLightActionDialog));

        public static readonly DependencyProperty SirenAndLightActionProperty = DependencyProperty.Register(
            nameof(SirenAndLightAction), typeof(SirenAndLightActionModel), typeof(SirenAndLightActionDialog));

        public static readonly DependencyProperty OnOffListProperty = DependencyProperty.Register(
            nameof(OnOffList), typeof(ListCollectionView), typeof(SirenAndLightActionDialog));

        public SirenAndLightActionModel SirenAndLightAction
        {
            get { return (SirenAndLightActionModel)GetValue(SirenAndLightActionProperty); }
            set { SetValue(SirenAndLightActionProperty, value); }
        }

        public ListCollectionView Devices
        {
            get { return (ListCollectionView)GetValue(SirenAndLightListProperty); }
            set { SetValue(SirenAndLightListProperty, value); }
        }

        public ListCollectionView OnOffList
        {
            get { return (ListCollectionView)GetValue(OnOffListProperty); }
            set { SetValue(OnOffListProperty, value); }
        }

        public ListCollectionView ProfileList
        {
            get { return (ListCollectionView)GetValue(ProfileListProperty); }
            set { SetValue(ProfileListProperty, value); }
        }

        /// <summary>
        /// Controls whether the On/Off choice is shown; OnLoaded makes it visible only when
        /// IsCommandButton holds.
        /// </summary>
        public static readonly DependencyProperty SirenAndLightActionButtonVisibilityProperty = DependencyProperty.Register(
            nameof(SirenAndLightActionButtonVisibility), typeof(Visibility), typeof(SirenAndLightActionDialog));

        public Visibility SirenAndLightActionButtonVisibility
        {
            get { return (Visibility)GetValue(SirenAndLightActionButtonVisibilityProperty); }
            set { SetValue(SirenAndLightActionButtonVisibilityProperty, value); }
        }
        /// <summary>
        /// Logs only; the selected profile is read from the combo box in ExecuteOk.
        /// </summary>
        private void ComboBoxProfileSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Log.Info("ControlEvent - ComboBoxProfile selection changed");
        }

        /// <summary>
        /// Logs only; the On/Off selection is read in ExecuteOk.
        /// </summary>
        private void ComboBoxOnOffSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Log.Info("ControlEvent - ComboBoxOnOff selection changed");
        }

        #region CommandBinding handlers
        /// <summary>
        /// Command binding ok
        /// </summary>
        private void ExecuteOk(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - Button OK clicked");
            // The casts and dereferences assume a device and a profile are selected, which
            // CanExecuteDeviceSelected requires before OK is enabled.
            var sirenAndLightAction = (SirenAndLightActionModel)Action;
            var device = (DeviceModel)ComboBoxSirenAndLight.SelectedItem;
            sirenAndLightAction.DeviceId = device.Id;
            var profile = (SirenAndLightProfileModel)ComboBoxProfiles.SelectedItem;
            sirenAndLightAction.ProfileName = profile.Name;

            if (IsCommandButton())
            {
                sirenAndLightAction.IsActionButton = true;
                var onOff = ComboBoxOnOff.SelectedItem.ToString();
                // The selected item is one of the two localized strings from OnOffList, so On
                // yields true and Off yields false.
                sirenAndLightAction.ActivateProfile = onOff.Equals(Properties.Resources.On, StringComparison.CurrentCulture);
            }
            else
            {
                // Any other trigger setup resets both flags to false, whatever was saved before.
                sirenAndLightAction.IsActionButton = false;
                sirenAndLightAction.ActivateProfile = false;
            }

            DialogResult = true;
        }

        /// <summary>
        /// A profile can only be selected after FetchProfilesAsync has filled ProfileList for the
        /// chosen device.
        /// </summary>
        private void CanExecuteDeviceSelected(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ComboBoxSirenAndLight.SelectedItem != null && ComboBoxProfiles.SelectedItem != null;
        }
        #endregion

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            OnOffList = new ListCollectionView(new List<string>() { Properties.Resources.On, Properties.Resources.Off });
            Devices = new ListCollectionView(new List<object>());

            // Snapshot of the cached devices that belong to this dialog's server.
            var devices = new ListCollectionView(deviceCacheService.DeviceList.Where(d => d.ServerId == ServerId).ToList());

            // Each siren-and-light capability adds every cached device with the same Id, so a
            // device listed twice in the capabilities is added twice.
            foreach (var device in DeviceActionCapabilities.Where(v => v.IsSirenAndLight))
            {
                var deviceDtoId = device.DeviceId;

                foreach (var item in devices)
                {
                    var deviceModel = item as DeviceModel;

                    // While an added item is pending, Devices.IsAddingNew is true and
                    // ComboBoxSirenAndLightSelectionChanged returns early.
                    if (deviceModel is not null && deviceModel.Id == deviceDtoId.Id)
                        Devices.AddNewItem(deviceModel);
                }
            }

            // Commits the last pending item so that selection changes are handled again before
            // FetchCachedDevice runs.
            Devices.CommitNew();
            FetchCachedDevice();

            SirenAndLightActionButtonVisibility = Visibility.Collapsed;

            if (IsCommandButton())
            {
                SirenAndLightActionButtonVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Finds the saved device in the cache and makes sure profiles get loaded. A found device
        /// that differs from the current selection is assigned, which raises SelectionChanged. When
        /// the selection already equals it, including both being null, no event would fire, so the
        /// handler is called directly; a saved device missing from the cache also calls it for the
        /// current selection.
        /// </summary>
        private void FetchCachedDevice()
        {
            DeviceModel device = null;

            if (SirenAndLightAction.DeviceId.HasValue)
            {
                device = deviceCacheService.FindById(new DeviceId(SirenAndLightAction.DeviceId, ServerId));
            }

            if (device != null && ComboBoxSirenAndLight.SelectedItem != device)
            {
                ComboBoxSirenAndLight.SelectedItem = device;
            }
            else if (ComboBoxSirenAndLight.SelectedItem == device)
            {
                ComboBoxSirenAndLight.SelectedItem = device;
                ComboBoxSirenAndLightSelectionChanged(null, null);
            }
            else
            {
                ComboBoxSirenAndLightSelectionChanged(null, null);
            }

            // On is chosen only when a device was found and ActivateProfile is true; for example,
            // ActivateProfile true with the device gone from the cache selects Off.
            ComboBoxOnOff.SelectedIndex = device != null &&
                                 SirenAndLightAction.ActivateProfile
                 ? OnOffList.IndexOf(Properties.Resources.On)
                 : OnOffList.IndexOf(Properties.Resources.Off);
        }

        /// <summary>
        /// True only for exactly one trigger that is a manual trigger whose button is not a toggle.
        /// </summary>
        private bool IsCommandButton()
        {
            return Trigger.Count() == 1 &&
                   Trigger.First().TriggerType == TriggerType.ManualTrigger &&
                   !IsToggleButton();
        }

        private bool IsToggleButton()
        {
            // Reads the first ManualTriggerModel; with none present the result is false.
            var manual =
                Trigger.FirstOrDefault(t => t is ManualTriggerModel) as ManualTriggerModel;

            return manual?.ButtonConfiguration.IsToggleButton ?? false;
        }

        private void ComboBoxSirenAndLightSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Log.Info("ControlEvent - ComboBoxSirenAndLight selection changed");
            // Ignores selection changes raised while Devices is still being filled in OnLoaded.
            if (Devices.IsAddingNew)
            {
                return;
            }

            var device = ComboBoxSirenAndLight.SelectedItem as DeviceModel;
            // Matches the selected device to its capability entry by Id; with no match the warning
            // is logged and ProfileList keeps its previous content.
            var deviceDtoId = DeviceActionCapabilities.FirstOrDefault(d => d.DeviceId.Id == device?.Id)?.DeviceId;

            if (deviceDtoId == null)
            {
                Log.Warn($"ComboBoxSirenAndLight - ComboBoxSirenAndLight selected {nameof(deviceDtoId)} is null");
                return;
            }

            // The handler does not await the fetch; faults are handed to CrashOnFaulted.
            FetchProfilesAsync(deviceDtoId).CrashOnFaulted();
        }

        private async Task FetchProfilesAsync(IdDto deviceDtoId)
        {
            await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                // Any exception from the fetch is shown to the user with the
                // failed-to-get-profiles message.
                model.EnableExceptionHandling = true;
                model.Title = Properties.Resources.SelectActionsDialog_SirenAndLight;
                model.Message = Properties.Resources.SirenAndLight_FetchProfileProgressMessage;
                model.AddErrorMessage<Exception>(Properties.Resources.SirenAndLight_FailedToGetProfilesExceptionMessage);

                var list = (await sirenAndLightService.GetProfilesAsync(deviceDtoId, ct)).ToList();

                // A new view for each fetch replaces the profiles of a previously selected device,
                // in the same order as the fetched names.
                ProfileList = new ListCollectionView(new List<SirenAndLightProfileModel>());
                list.ForEach(p => ProfileList.AddNewItem(new SirenAndLightProfileModel(p)));

                // Because ProfileList follows the order of list, the name's index in list is also
                // the combo box index.
                if (SirenAndLightAction.ProfileName != null && list.Contains($"{SirenAndLightAction.ProfileName}"))
                {
                    ComboBoxProfiles.SelectedIndex = list.IndexOf($"{SirenAndLightAction.ProfileName}");
                }
                else
                {
                    // Falls back to the last profile; for an empty list LastOrDefault is null,
                    // IndexOf gives -1, nothing is selected and OK stays disabled.
                    ComboBoxProfiles.SelectedIndex = list.IndexOf(list.LastOrDefault());
                }
            }, UserInteractionTelemetryResources.AddActionButtonDialog);
        }
    }
}
