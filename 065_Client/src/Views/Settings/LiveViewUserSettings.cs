/*
 * Stores the live-view user preferences serialized to the LiveView XML element, with each value
 * kept in the base class through Get and Set. Per-frame choices, forced stream quality and overlay
 * visibility, live in lists keyed by server id and frame id. The Update methods add, change or
 * remove entries, and the Get methods read them with fallbacks when a frame has none.
 * ResetToDefault applies the defaults both on construction and from LoadDefault, and the LiveView
 * upgrade steps bring older files up to version 2.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Telvonex.Core.DependencyInjection;
using Client.Common.Settings;
using Client.Common.Settings.Xml;
using Client.Views.Data;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Views.Settings
{
    /// <summary>
    /// The LiveViewSettings are exactly what you would expect.
    /// It contains every LiveViewSettings that is to be serialized to and from a file that corresponds to the Live View.
    /// </summary>
    [SingleInstance]
    [XmlRoot("LiveView")]
    public class LiveViewUserSettings : UserSettingsBase, ILiveViewUserSettings
    {
        /// <summary>
        /// The collections must exist before ResetToDefault runs, because it clears them rather
        /// than creating them. Both layout item ids start at -1, which ResetToDefault leaves alone.
        /// </summary>
        public LiveViewUserSettings() : base()
        {
            Volume = new XmlDictionary<int?, double>();
            IsMuted = new XmlDictionary<int?, bool>();
            SalvoBarParameters = new XmlDictionary<int, bool>();
            MonitorConfigurations = new List<MonitorConfiguration>();
            ForcedQualities = new List<ForcedQuality>();
            ShowOverlays = new List<ShowOverlay>();
            LastUsedLayoutItemId = -1;
            StartupLayoutItemId = -1;
            ResetToDefault();
        }

        #region ISettingsVersion Members

        /// <summary>
        /// Matches the To value of the last LiveView upgrade step, Version1To2.
        /// </summary>
        public override int Version { get { return 2; } }

        #endregion ISettingsVersion Members

        #region ILiveViewUserSettings Members

        /// <summary>
        /// The telemetry default here, Uniform, is also the value ResetToDefault assigns, and
        /// Version1To2 rewrites stored None values to it.
        /// </summary>
        [XmlElement("FillMode")]
        [TelemetrySettingsProperty("FillMode", FillMode.Uniform)]
        public FillMode FillMode { get { return Get<FillMode>(); } set { Set(value); } }

        [XmlElement("EnableSelectionBeforeTriggerPtzMovement")]
        [TelemetrySettingsProperty("EnableSelectionBeforeTriggerPtzMovement", false)]
        public bool EnableSelectionBeforeTriggerPtzMovement { get { return Get<bool>(); } set { Set(value); } }

        [XmlElement("PushToTalkReleaseDelayInMilliseconds")]
        [TelemetrySettingsProperty("PushToTalkReleaseDelayInMilliseconds", 100)]
        public int PushToTalkReleaseDelayInMilliseconds { get { return Get<int>(); } set { Set(value); } }

        [XmlElement("UsePushToTalkForAllDuplex")]
        [TelemetrySettingsProperty("UsePushToTalkForAllDuplex", false)]
        public bool UsePushToTalkForAllDuplex { get { return Get<bool>(); } set { Set(value); } }

        [XmlElement("EnableAudioForDoorstation")]
        [TelemetrySettingsProperty("EnableAudioForDoorstation", false)]
        public bool EnableAudioForDoorStation { get { return Get<bool>(); } set { Set(value); } }

        /// <summary>
        /// ShowAsFullScreen, the two layout item ids and IsStartupLayoutItemEnabled carry no
        /// telemetry attribute and are not touched by ResetToDefault.
        /// </summary>
        [XmlElement("ShowAsFullScreen")]
        public bool ShowAsFullScreen { get { return Get<bool>(); } set { Set(value); } }

        [XmlElement("LastUsedLayoutItemId")]
        public int LastUsedLayoutItemId { get { return Get<int>(); } set { Set(value); } }

        [XmlElement("StartupLayoutItemId")]
        public int StartupLayoutItemId { get { return Get<int>(); } set { Set(value); } }

        [XmlElement("IsStartupLayoutItemEnabled")]
        public bool IsStartupLayoutItemEnabled { get { return Get<bool>(); } set { Set(value); } }

        [XmlElement("LogStreamStatistics")]
        [TelemetrySettingsProperty("LogStreamStatistics", false)]
        public bool LogStreamStatistics { get { return Get<bool>(); } set { Set(value); } }

        [XmlElement("Volume")]
        public XmlDictionary<int?, double> Volume { get { return Get<XmlDictionary<int?, double>>(); } set { Set(value); } }

        [XmlElement("Muted")]
        public XmlDictionary<int?, bool> IsMuted { get { return Get<XmlDictionary<int?, bool>>(); } set { Set(value); } }

        [XmlElement("SalvoBarParameters")]
        public XmlDictionary<int, bool> SalvoBarParameters { get { return Get<XmlDictionary<int, bool>>(); } set { Set(value); } }

        [XmlArray("Monitors")]
        [XmlArrayItem("Monitor", typeof(MonitorConfiguration))]
        public List<MonitorConfiguration> MonitorConfigurations { get { return Get<List<MonitorConfiguration>>(); } set { Set(value); } }

        [XmlArray("ForcedQualities")]
        [XmlArrayItem("ForcedQuality", typeof(ForcedQuality))]
        public List<ForcedQuality> ForcedQualities { get { return Get<List<ForcedQuality>>(); } set { Set(value); } }

        /// <summary>
        /// Without an XmlArray attribute, the serializer writes this list under the property name,
        /// with each item as a ShowOverlay element.
        /// </summary>
        public List<ShowOverlay> ShowOverlays { get { return Get<List<ShowOverlay>>(); } set { Set(value); } }

        /// <summary>
        /// Keeps at most one entry per server and frame id. No entry plus a level other than Unset
        /// adds one; an entry plus Unset removes it; an entry plus any other level overwrites it;
        /// no entry plus Unset does nothing.
        /// </summary>
        public void UpdateForcedQuality(ViewFrame frame, QualityLevel quality)
        {
            // Frames without an Id could never be matched by the lookups, so nothing is stored for
            // them.
            if (frame?.Id == null)
            {
                return;
            }

            ForcedQuality existing = ForcedQualities.FirstOrDefault(q => q.ServerId == frame.ServerId && q.Id == frame.Id);
            if (existing == null && quality != QualityLevel.Unset)
            {
                ForcedQualities.Add(new ForcedQuality { ServerId = frame.ServerId, Id = frame.Id.Value, QualityLevel = quality });
            }
            else if (existing != null && quality == QualityLevel.Unset)
            {
                ForcedQualities.Remove(existing);
            }
            else if (existing != null)
            {
                existing.QualityLevel = quality;
            }
        }

        /// <summary>
        /// Unlike forced quality, an entry is stored for either value, so even true, the read
        /// default, leaves a record behind.
        /// </summary>
        public void UpdateShowOverlays(ViewFrame frame, bool showOverlays)
        {
            if (frame?.Id == null)
            {
                return;
            }

            ShowOverlay existing = ShowOverlays.FirstOrDefault(q => q.ServerId == frame.ServerId && q.Id == frame.Id);
            if (existing == null)
            {
                ShowOverlays.Add(new ShowOverlay { ServerId = frame.ServerId, Id = frame.Id.Value, Enabled = showOverlays });
            }
            else
            {
                existing.Enabled = showOverlays;
            }
        }

        /// <summary>
        /// Returns Unset both for frames without an Id and for frames with no stored entry.
        /// </summary>
        public QualityLevel GetForcedQuality(ViewFrame frame)
        {
            if (frame?.Id == null)
            {
                return QualityLevel.Unset;
            }

            return ForcedQualities.FirstOrDefault(q => q.ServerId == frame.ServerId && q.Id == frame.Id)?.QualityLevel ?? QualityLevel.Unset;
        }

        /// <summary>
        /// A frame with an entry returns its stored flag. One without an entry shows overlays
        /// (true), while a frame with no Id returns false.
        /// </summary>
        public bool GetShowOverlaysSetting(ViewFrame viewFrame)
        {
            if (viewFrame?.Id == null)
            {
                return false;
            }

            return ShowOverlays.FirstOrDefault(q => q.ServerId == viewFrame.ServerId && q.Id == viewFrame.Id)?.Enabled ?? true;
        }

        #endregion ILiveViewUserSettings Members

        /// <summary>
        /// Base defaults are loaded first, then the local collections and scalar defaults are
        /// reapplied on top.
        /// </summary>
        public override void LoadDefault()
        {
            base.LoadDefault();
            ResetToDefault();
        }

        /// <summary>
        /// Clears the collections in place, so callers holding a reference to one see it emptied
        /// rather than replaced.
        /// </summary>
        private void ResetToDefault()
        {
            Volume.Clear();
            IsMuted.Clear();
            SalvoBarParameters.Clear();
            MonitorConfigurations.Clear();
            ForcedQualities.Clear();
            ShowOverlays.Clear();
            FillMode = FillMode.Uniform;
            PushToTalkReleaseDelayInMilliseconds = 100;
            EnableSelectionBeforeTriggerPtzMovement = false;
            UsePushToTalkForAllDuplex = false;
            EnableAudioForDoorStation = false;
        }
    }

    /// <summary>
    /// Pairs a screen index with the layout item id stored for it; it is serialized as Monitor
    /// elements inside Monitors.
    /// </summary>
    public class MonitorConfiguration
    {
        public int ScreenIndex { get; set; }

        public int LayoutItemId { get; set; }
    }
}
