/*
 * Backs the client streaming configuration item, exposing the live view, recording and rendering
 * settings objects for binding and mapping some options onto the rendering settings. The
 * constructor builds fixed label tables for the data-save and hardware decoding modes. It adds the
 * Custom decoding mode only when the configured pixel-rate limit is zero or more. While loaded,
 * the item listens for server connection changes. On load, and whenever a server goes offline, it
 * reconciles the display adapter list with the media engine and raises change notification for
 * every property. That reconciliation also decides which decoding controls are enabled, and it
 * forces decoding Off when no adapter exists.
 */
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Services.DisplayAdapter;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache.Permission;
using Client.Common.RenderWindow;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using Client.Views.Settings;
using Client.Views.Tab.Playback.Settings;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.ClientPage.Private.Acs.Streaming
{
    public class ClientStreamingViewModel : ClientConfigurationItemBase
    {
        /// <summary>
        /// Source of ServerConnectionStateChanged, subscribed only between OnLoaded and OnUnloaded.
        /// </summary>
        private readonly IServerInformationService serverInformationService;
        /// <summary>
        /// Supplies the media engine's display adapters, read afresh on each
        /// UpdateHardwareDecodingStatus.
        /// </summary>
        private readonly IDisplayAdapterService displayAdapterService;

        public ClientStreamingViewModel(
            ILiveViewUserSettings liveViewUserSettings,
            IRecordingUserSettings recordingUserSettings,
            IRenderingClientSettings renderingClientSettings,
            IDisplayAdapterService displayAdapterService,
            IServerInformationService serverInformationService,
            IUserPermissionsCacheService userPermissionsCacheService,
            IViewService viewService)
            : base(viewService)
        {
            LiveViewUserSettings = liveViewUserSettings;
            RecordingUserSettings = recordingUserSettings;
            RenderingClientSettings = renderingClientSettings;
            UserPermissionsCacheService = userPermissionsCacheService;
            this.displayAdapterService = displayAdapterService;
            this.serverInformationService = serverInformationService;
            // Created empty here and then updated in place by UpdateHardwareDecodingStatus, so the
            // same collection instance stays bound.
            DisplayAdapters = new ObservableCollection<DisplayAdapter>();

            DataSaveModes = new Dictionary<DataSaveMode, string>
            {
                { DataSaveMode.RemoteAccessOnly, Resources.ClientStreamingView_DataSaveMode_RemoteAccessOnly },
                { DataSaveMode.AlwaysActive, Resources.ClientStreamingView_DataSaveMode_AlwaysActive },
                { DataSaveMode.Disabled, Resources.ClientStreamingView_DataSaveMode_Disabled }
            };

            // These three modes are always offered; Custom may be added below.
            HardwareDecodingModes = new Dictionary<HardwareDecodingMode, string>
            {
                { HardwareDecodingMode.Auto, Resources.CustomizeDialog_HardwareDecodingMode_Automatic },
                { HardwareDecodingMode.On, Resources.CustomizeDialog_HardwareDecodingMode_On },
                { HardwareDecodingMode.Off, Resources.CustomizeDialog_HardwareDecodingMode_Off },
            };

            // Example: a limit of -1 leaves three modes, while 0 or any higher value adds Custom
            // as a fourth.
            if (renderingClientSettings.HardwareDecoderPixelRateLimit >= 0)
            {
                HardwareDecodingModes.Add(HardwareDecodingMode.Custom, Resources.CustomizeDialog_HardwareDecodingMode_Custom);
            }
        }

        public override string HelpTopic
        {
            get { return "streaming"; }
        }

        public override string AutomationId
        {
            get { return "client_streaming_config_item"; }
        }

        public override string TelemetryName
        {
            get { return Common.Telemetering.UserInteractionTelemetryResources.ClientStreaming; }
        }

        public override string Title
        {
            get { return Resources.Configuration_Title_Streaming; }
        }

        public override string ToolTip
        {
            get { return Resources.Configuration_ClientStreaming_ToolTip; }
        }

        public override ConfigureItemId NavigationId
        {
            get { return ConfigureItemId.ClientStreamingSettings; }
        }

        public IRecordingUserSettings RecordingUserSettings
        {
            get { return Get<IRecordingUserSettings>(); }
            set { Set(value); }
        }

        public IRenderingClientSettings RenderingClientSettings
        {
            get { return Get<IRenderingClientSettings>(); }
            set { Set(value); }
        }

        public ILiveViewUserSettings LiveViewUserSettings
        {
            get { return Get<ILiveViewUserSettings>(); }
            set { Set(value); }
        }

        public IUserPermissionsCacheService UserPermissionsCacheService
        {
            get { return Get<IUserPermissionsCacheService>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Reads true only for the Bandwidth preference. Clearing it always writes Quality
        /// rather than restoring an earlier preference.
        /// </summary>
        public bool IsLowBandwithMode
        {
            get
            {
                return RenderingClientSettings.OptimizationPreference == OptimizationPreference.Bandwidth;
            }
            set
            {
                RenderingClientSettings.OptimizationPreference = value ? OptimizationPreference.Bandwidth
                                                                            : OptimizationPreference.Quality;
                Set(value);
            }
        }

        public Dictionary<DataSaveMode, string> DataSaveModes
        {
            get { return Get<Dictionary<DataSaveMode, string>>(); }
            set { Set(value); }
        }

        public Dictionary<HardwareDecodingMode, string> HardwareDecodingModes
        {
            get { return Get<Dictionary<HardwareDecodingMode, string>>(); }
            set { Set(value); }
        }

        public ObservableCollection<DisplayAdapter> DisplayAdapters
        {
            get { return Get<ObservableCollection<DisplayAdapter>>(); }
            set { Set(value); }
        }

        public HardwareDecodingMode SelectedHardwareDecodingMode
        {
            // Read and written straight through RenderingClientSettings.
            get { return RenderingClientSettings.HardwareDecodingMode; }
            set
            {
                RenderingClientSettings.HardwareDecodingMode = value;
                // Refreshes the adapter list and enable flags. With no adapters present this also
                // writes Off back into the settings, so another chosen mode does not stay.
                UpdateHardwareDecodingStatus();
                Set(value);
            }
        }

        /// <summary>
        /// Set only by UpdateHardwareDecodingStatus; true while at least one display adapter is
        /// known.
        /// </summary>
        public bool IsHardwareDecodingModeSelectionEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// True only when adapters exist and the decoding mode is not Off.
        /// </summary>
        public bool IsDecoderAdapterSelectionEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// True only when no display adapter is found, the opposite of the mode selection flag.
        /// </summary>
        public bool IsDecodingModeSelectionToolTipEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public uint SelectedDecoderAdapterId
        {
            get
            {
                return RenderingClientSettings.SelectedDisplayAdapter.DeviceId;
            }
            set
            {
                // An id not present in DisplayAdapters stores null in the settings.
                RenderingClientSettings.SelectedDisplayAdapter = DisplayAdapters.FirstOrDefault(d => d.DeviceId == value);
                Set(value);
            }
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            // Visible only to users allowed to access live video.
            return permissions.CanAccessLiveVideo;
        }

        public override object[] GetFilterableObjects()
        {
            // Title, tooltip, group and the page's section captions are returned as the objects
            // this item can be filtered by.
            return new List<object>
            {
                Title,
                ToolTip,
                Group,
                Resources.ClientStreamingViewModel_HardwareDecoding,
                Resources.ClientStreamingViewModel_LowBandwidthMode,
                Resources.ClientStreamingViewModel_PTZ,
                Resources.ClientStreamingViewModel_VideoScaling,
                Resources.Audio,
                Resources.Instant_replay
            }.ToArray();
        }

        public override void OnLoaded()
        {
            // Paired with the removal in OnUnloaded, so the handler runs only while the view is
            // loaded.
            serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;
            UpdateHardwareDecodingStatus();
            // The getters read the settings objects directly, so every binding is told to read
            // again after the refresh.
            NotifyAllPropertiesChanged();
        }

        public override void OnUnloaded()
        {
            serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;
        }

        private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs serverConnectionStateChangedEventArgs)
        {
            // Only the Offline transition triggers a refresh; any other connection state change is
            // ignored.
            if (serverConnectionStateChangedEventArgs.NewConnectionState == ServerConnectionState.Offline)
            {
                UpdateHardwareDecodingStatus();
                NotifyAllPropertiesChanged();
            }
        }

        private void UpdateHardwareDecodingStatus()
        {
            // Snapshot of the media engine's adapters for this pass.
            var availableAdapters = new ObservableCollection<DisplayAdapter>(displayAdapterService.GetDisplayAdapterInformation()
                .Select(a => new DisplayAdapter { DeviceId = a.DeviceId, DeviceIndex = a.DeviceIndex, Description = a.DeviceDescription }));

            // Iterates a copy because removing from DisplayAdapters while enumerating it would
            // throw. Example: current A and B with reported B and C removes A here and adds C
            // below, leaving B and C.
            foreach (var adapter in DisplayAdapters.ToList())
            {
                if (!availableAdapters.Contains(adapter))
                {
                    DisplayAdapters.Remove(adapter);
                }
            }

            foreach (var adapter in availableAdapters)
            {
                if (!DisplayAdapters.Contains(adapter))
                {
                    DisplayAdapters.Add(adapter);
                }
            }

            // With adapters, the mode can be chosen, and the adapter choice follows the mode: Off
            // disables it.
            if (DisplayAdapters != null && DisplayAdapters.Any())
            {
                IsHardwareDecodingModeSelectionEnabled = true;
                IsDecoderAdapterSelectionEnabled = SelectedHardwareDecodingMode != HardwareDecodingMode.Off;
                IsDecodingModeSelectionToolTipEnabled = false;
            }
            else
            {
                IsHardwareDecodingModeSelectionEnabled = false;
                IsDecoderAdapterSelectionEnabled = false;
                // Written to the settings directly rather than through
                // SelectedHardwareDecodingMode, whose setter would call this method again.
                RenderingClientSettings.HardwareDecodingMode = HardwareDecodingMode.Off;
                IsDecodingModeSelectionToolTipEnabled = true;
            }
        }
    }
}
