/*
 * Backs the streaming settings page by exposing rendering, live view and recording settings for
 * binding. It also keeps the hardware decoding choices consistent with the display adapters the
 * system reports. UpdateHardwareDecodingStatus is the central step: it syncs DisplayAdapters with
 * the adapter service, sets the enable and tooltip flags, and forces decoding Off when no adapter
 * exists. It runs on load, on a selected-server change, when a server reaches Connected, and
 * whenever the decoding mode is set; each refresh outside the setter is followed by
 * NotifyAllPropertiesChanged. OnLoaded subscribes to two server events and OnUnloaded must remove
 * them.
 */
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Services.DisplayAdapter;
using Client.Configuration.Tab;
using Client.Views.Settings;
using Telvonex.Core.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Client.Common.RenderWindow;
using Client.Configuration.Workspace;
using Client.LiveView.Settings;
using IRenderingClientSettings = Client.LiveView.Settings.IRenderingClientSettings;
using DisplayAdapter = Client.LiveView.Settings.DisplayAdapter;
using Client.Properties;
using Client.Recording.Settings;
using CA.Core.FeatureToggling;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.ClientTab.Private.Acs.Streaming
{
  [AcsOnly]
  public class ClientStreamingViewModel : ClientConfigurationItemBase
  {
    public ClientStreamingViewModel(ILiveViewUserSettings liveViewUserSettings,
      IRecordingUserSettings recordingUserSettings,
      IRenderingClientSettings renderingClientSettings,
      IDisplayAdapterService displayAdapterService,
      IServerSelectionService serverSelectionService,
      IServerInformationService serverInformationService)
    {
      LiveViewUserSettings = liveViewUserSettings;
      RecordingUserSettings = recordingUserSettings;
      RenderingClientSettings = renderingClientSettings;
      this.displayAdapterService = displayAdapterService;
      this.serverSelectionService = serverSelectionService;
      this.serverInformationService = serverInformationService;
      // Created empty here and filled by UpdateHardwareDecodingStatus, which edits it in place
      // rather than replacing it.
      DisplayAdapters = new ObservableCollection<DisplayAdapter>();

      //fill the collection with hardware decoding modes to select
      HardwareDecodingModes = new Dictionary<HardwareDecodingMode, string>
        {
          {HardwareDecodingMode.Auto, Resources.CustomizeDialog_HardwareDecodingMode_Automatic},
          {HardwareDecodingMode.On, Resources.CustomizeDialog_HardwareDecodingMode_On},
          {HardwareDecodingMode.Off, Resources.CustomizeDialog_HardwareDecodingMode_Off}
        };

      // Custom is offered only when HardwareDecoderPixelRateLimit is zero or more: a limit of -1
      // leaves three entries, while 0 adds Custom as a fourth.
      if (renderingClientSettings.HardwareDecoderPixelRateLimit >= 0)
      {
        HardwareDecodingModes.Add(HardwareDecodingMode.Custom, Resources.CustomizeDialog_HardwareDecodingMode_Custom);
      }
    }

    public override string HelpIdentifier
    {
      get
      {
        return "client_" + "streaming.html";
      }
    }

    public override string Title
    {
      get
      {
        return Resources.Configuration_Title_Streaming;
      }
    }

    public override string ToolTip
    {
      get
      {
        return Resources.Configuration_ClientStreaming_ToolTip;
      }
    }

    public override ConfigureItemSortOrder Order
    {
      get
      {
        return ConfigureItemSortOrder.ClientStreamingSettings;
      }
    }

    public IRecordingUserSettings RecordingUserSettings
    {
      get
      {
        return Get<IRecordingUserSettings>(nameof(RecordingUserSettings));
      }
      set
      {
        Set(value, nameof(RecordingUserSettings));
      }
    }

    public IRenderingClientSettings RenderingClientSettings
    {
      get
      {
        return Get<IRenderingClientSettings>(nameof(RenderingClientSettings));
      }
      set
      {
        Set(value, nameof(RenderingClientSettings));
      }
    }

    public ILiveViewUserSettings LiveViewUserSettings
    {
      get
      {
        return Get<ILiveViewUserSettings>(nameof(LiveViewUserSettings));
      }
      set
      {
        Set(value, nameof(LiveViewUserSettings));
      }
    }

    /// <summary>
    /// Maps the bool onto OptimizationPreference, with true storing Bandwidth and false storing
    /// Quality. The getter reads the setting, so any preference other than Bandwidth shows as
    /// false.
    /// </summary>
    public bool IsLowBandwithMode
    {
      get
      {
        return RenderingClientSettings.OptimizationPreference == OptimizationPreference.Bandwidth;
      }
      set
      {
        RenderingClientSettings.OptimizationPreference = value ? OptimizationPreference.Bandwidth : OptimizationPreference.Quality;
        Set(value, nameof(IsLowBandwithMode));
      }
    }

    public Dictionary<HardwareDecodingMode, string> HardwareDecodingModes
    {
      get
      {
        return Get<Dictionary<HardwareDecodingMode, string>>(nameof(HardwareDecodingModes));
      }
      set
      {
        Set(value, nameof(HardwareDecodingModes));
      }
    }

    public ObservableCollection<DisplayAdapter> DisplayAdapters
    {
      get
      {
        return Get<ObservableCollection<DisplayAdapter>>(nameof(DisplayAdapters));
      }
      set
      {
        Set(value, nameof(DisplayAdapters));
      }
    }

    /// <summary>
    /// The getter reads directly from RenderingClientSettings. The setter writes there first so
    /// UpdateHardwareDecodingStatus sees the new mode; for example, choosing Off while adapters are
    /// present disables adapter selection.
    /// </summary>
    public HardwareDecodingMode SelectedHardwareDecodingMode
    {
      get
      {
        return RenderingClientSettings.HardwareDecodingMode;
      }
      set
      {
        RenderingClientSettings.HardwareDecodingMode = value;
        UpdateHardwareDecodingStatus();
        Set(value, nameof(SelectedHardwareDecodingMode));
      }
    }

    public bool IsHardwareDecodingModeSelectionEnabled
    {
      get
      {
        return Get<bool>(nameof(IsHardwareDecodingModeSelectionEnabled));
      }
      set
      {
        Set(value, nameof(IsHardwareDecodingModeSelectionEnabled));
      }
    }

    public bool IsDecoderAdapterSelectionEnabled
    {
      get
      {
        return Get<bool>(nameof(IsDecoderAdapterSelectionEnabled));
      }
      set
      {
        Set(value, nameof(IsDecoderAdapterSelectionEnabled));
      }
    }

    public bool IsDecodingModeSelectionToolTipEnabled
    {
      get
      {
        return Get<bool>(nameof(IsDecodingModeSelectionToolTipEnabled));
      }
      set
      {
        Set(value, nameof(IsDecodingModeSelectionToolTipEnabled));
      }
    }

    /// <summary>
    /// Backed by the adapter service rather than stored here. Setting an id finds the matching
    /// entry in DisplayAdapters and assigns null to the service when no entry has that id.
    /// </summary>
    public uint SelectedDecoderAdapterId
    {
      get
      {
        return displayAdapterService.SelectedDisplayAdapter.DeviceId;
      }
      set
      {
        displayAdapterService.SelectedDisplayAdapter = DisplayAdapters.FirstOrDefault(d => d.DeviceId == value);
        Set(value, nameof(SelectedDecoderAdapterId));
      }
    }

    /// <summary>
    /// The page is available only to users permitted to view live video.
    /// </summary>
    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
      return permissions.CanAccessLiveVideo;
    }

    /// <summary>
    /// Strings this page can be matched on: its title, tooltip, group and the localized labels of
    /// its sections.
    /// </summary>
    public override object[] GetFilterableObjects()
    {
      var returnValue = new List<object>
      {
        Title,
        ToolTip,
        Group,
        Resources.ClientStreamingViewModel_HardwareDecoding,
        Resources.ClientStreamingViewModel_LowBandwidthMode,
        Resources.ClientStreamingViewModel_PTZ,
        Resources.ClientStreamingViewModel_PlaybackLimit,
        Resources.ClientStreamingViewModel_VideoScaling
      };

      return returnValue.ToArray();
    }

    /// <summary>
    /// Refreshes adapters before notifying so every binding reads values that match the current
    /// hardware.
    /// </summary>
    public override void OnLoaded()
    {
      serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;
      serverSelectionService.SelectedServerChanged += OnSelectedServerChanged;
      UpdateHardwareDecodingStatus();
      NotifyAllPropertiesChanged();
    }

    public override void OnUnloaded()
    {
      serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;
      serverSelectionService.SelectedServerChanged -= OnSelectedServerChanged;
    }

    /// <summary>
    /// Only the Connected state triggers a refresh; disconnects and other transitions leave the
    /// page unchanged.
    /// </summary>
    private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs serverConnectionStateChangedEventArgs)
    {
      if (serverConnectionStateChangedEventArgs.CurrentState == ServerConnectionState.Connected)
      {
        UpdateHardwareDecodingStatus();
        NotifyAllPropertiesChanged();
      }
    }

    private void OnSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
    {
      UpdateHardwareDecodingStatus();
      NotifyAllPropertiesChanged();
    }

    /// <summary>
    /// Removes adapters the service no longer reports and appends new ones. For example, current
    /// {A, B} with service {B, C} ends as {B, C}; Contains relies on DisplayAdapter equality.
    /// </summary>
    private void UpdateHardwareDecodingStatus()
    {
      var adapters = new ObservableCollection<DisplayAdapter>(displayAdapterService.DisplayAdapters);
      // Iterates over a snapshot because removing from an ObservableCollection during its own
      // enumeration throws.
      foreach (var adapter in DisplayAdapters.ToList())
      {
        if (!adapters.Contains(adapter))
        {
          DisplayAdapters.Remove(adapter);
        }
      }

      foreach (var adapter in adapters)
      {
        if (!DisplayAdapters.Contains(adapter))
        {
          DisplayAdapters.Add(adapter);
        }
      }

      // When at least one adapter exists, mode selection is enabled and adapter choice is enabled
      // unless the mode is Off. With none, both are disabled, the tooltip flag is set and any mode
      // other than Off is forced to Off.
      var hardwareDecodingAvailable = DisplayAdapters != null && DisplayAdapters.Any();
      if (hardwareDecodingAvailable)
      {
        IsHardwareDecodingModeSelectionEnabled = true;
        IsDecoderAdapterSelectionEnabled = SelectedHardwareDecodingMode != HardwareDecodingMode.Off;
        IsDecodingModeSelectionToolTipEnabled = false;
      }
      else
      {
        IsHardwareDecodingModeSelectionEnabled = false;
        IsDecoderAdapterSelectionEnabled = false;
        if (SelectedHardwareDecodingMode != HardwareDecodingMode.Off)
        {
          // Re-enters this method once through the setter; the nested call sees Off and skips this
          // branch, so the recursion stops there.
          SelectedHardwareDecodingMode = HardwareDecodingMode.Off;
        }
        IsDecodingModeSelectionToolTipEnabled = true;
      }
    }

    /// <summary>
    /// Services injected through the constructor. The two server services supply the events
    /// subscribed in OnLoaded, and the adapter service supplies the hardware list.
    /// </summary>
    private readonly IServerInformationService serverInformationService;
    private readonly IDisplayAdapterService displayAdapterService;
    private readonly IServerSelectionService serverSelectionService;
  }
}
