/*
 * Holds the rendering and stream-decoding preferences serialized to the Rendering XML element,
 * storing each value through the base class Get and Set. The constructor sets defaults equal to
 * the telemetry default declared on each property. Behind a development feature toggle, it also
 * registers two hotkey handlers that cycle the information overlay state. That state is XmlIgnore,
 * so it is never written to the file. After loading, LoadCompleted turns a Custom hardware
 * decoding mode without a usable pixel-rate limit back into Auto.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Telvonex.Core.DependencyInjection;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.RenderWindow;
using Client.Common.Settings;
using Telvonex.MediaEngine.Streaming.Data;

namespace Client.Views.Settings
{
    /// <summary>
    /// The RenderingSettings are exactly what you would expect.
    /// It contains every RenderingSettings that is to be serialized to and from a file that corresponds to the Rendering settings.
    /// </summary>
    [SingleInstance]
    [XmlRoot("Rendering")]
    public class RenderingClientSettings : ClientSettingsBase, IRenderingClientSettings, IHotkeyPlugin
    {
        public RenderingClientSettings() : base()
        {
            LowerVideoQualityWeight = 2;
            VideoQualityResolutionWeight = 1;
            HardwareDecodingMode = HardwareDecodingMode.On;
            AllowFrameDropping = true;
            RenderInformationOverlayVisibility = RenderInformationOverlayVisibility.Hidden;
            RenderMode = RenderMode.TelvonexVideoRenderer;
            OptimizationPreference = OptimizationPreference.Quality;
            IgnoreFrameTimeInLiveView = false;
            PeriodicLiveStreamRestartInSeconds = -1;
            JitterBufferDuration = 40;
            JitterBufferDurationPtz = 15;
            JitterBufferDurationAudio = 1000;
            // A negative limit is what LoadCompleted checks for: combined with Custom mode, it
            // switches decoding to Auto.
            HardwareDecoderPixelRateLimit = -1;
            IsKeepingStreamsOpenOnInactiveTabs = false;
            DataSaveMode = DataSaveMode.RemoteAccessOnly;
            UserInteractionIdleTimeInSeconds = 300;
            // Each hotkey maps to a handler that changes the overlay visibility and returns true.
            // Only the tab start binds them: its stream metric logger (Visible) and timelines' frame timer
            // (DebugVisible) read this setting, no view draws an overlay; the workspace start's Ctrl+I is
            // the Hot keys dialog's InformationOverlay function.
            Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>();
            // With the toggle off, the dictionary stays empty and the plugin offers no hotkeys at
            // all.
            if (CA.Core.FeatureToggling.DevelopmentFeatures.NewClientStructure)
            {
                Hotkeys.Add(HotkeyName.InformationOverlayToggle, ToggleInformationOverlay);
                Hotkeys.Add(HotkeyName.InformationDebugOverlayToggle, ToggleInformationDebugOverlay);
            }
        }

        #region IHotkeyPlugin Members

        /// <summary>
        /// Excluded from serialization; the constructor rebuilds the handlers on every instance.
        /// </summary>
        [XmlIgnore]
        public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }

        #endregion IHotkeyPlugin Members

        #region IRenderingSettings Members
        [XmlElement("HardwareDecodingMode")]
        [TelemetrySettingsProperty("HardwareDecodingMode", HardwareDecodingMode.On)]
        public HardwareDecodingMode HardwareDecodingMode { get { return Get<HardwareDecodingMode>(); } set { Set(value); } }

        [XmlElement("AllowFrameDropping")]
        [TelemetrySettingsProperty("AllowFrameDropping", true)]
        public bool AllowFrameDropping { get { return Get<bool>(); } set { Set(value); } }

        /// <summary>
        /// Not persisted, though it still has a telemetry default. Each new instance starts Hidden,
        /// so the state set by the hotkeys lasts only for that instance's lifetime.
        /// </summary>
        [XmlIgnore]
        [TelemetrySettingsProperty("RenderInformationOverlayVisibility", RenderInformationOverlayVisibility.Hidden)]
        public RenderInformationOverlayVisibility RenderInformationOverlayVisibility { get { return Get<RenderInformationOverlayVisibility>(); } set { Set(value); } }

        /// <summary>
        /// Unlike the other stored values, the constructor sets no default here and no telemetry
        /// attribute is declared.
        /// </summary>
        [XmlElement("DisplayAdapter")]
        public DisplayAdapter SelectedDisplayAdapter { get { return Get<DisplayAdapter>(); } set { Set(value); } }

        [XmlElement("RenderMode")]
        [TelemetrySettingsProperty("RenderMode", RenderMode.TelvonexVideoRenderer)]
        public RenderMode RenderMode { get { return Get<RenderMode>(); } set { Set(value); } }

        [XmlElement("OptimizationPreference")]
        [TelemetrySettingsProperty("OptimizationPreference", OptimizationPreference.Quality)]
        public OptimizationPreference OptimizationPreference { get { return Get<OptimizationPreference>(); } set { Set(value); } }

        [XmlElement("LowerVideoQualityWeight")]
        [TelemetrySettingsProperty("LowerVideoQualityWeight", 2)]
        public double LowerVideoQualityWeight { get { return Get<double>(); } set { Set(value); } }

        [XmlElement("VideoQualityResolutionWeight")]
        [TelemetrySettingsProperty("VideoQualityResolutionWeight", 1)]
        public double VideoQualityResolutionWeight { get { return Get<double>(); } set { Set(value); } }

        [XmlElement("IgnoreFrameTimeInLiveView")]
        [TelemetrySettingsProperty("IgnoreFrameTimeInLiveView", false)]
        public bool IgnoreFrameTimeInLiveView { get { return Get<bool>(); } set { Set(value); } }

        [XmlElement("PeriodicLiveStreamRestartInSeconds")]
        [TelemetrySettingsProperty("PeriodicLiveStreamRestartInSeconds", -1)]
        public int PeriodicLiveStreamRestartInSeconds { get { return Get<int>(); } set { Set(value); } }

        /// <summary>
        /// The three jitter durations are unsigned, so negative values cannot be stored. The
        /// pixel-rate limit and restart period are signed and default to -1.
        /// </summary>
        [XmlElement("JitterBufferDuration")]
        [TelemetrySettingsProperty("JitterBufferDuration", 40)]
        public uint JitterBufferDuration { get { return Get<uint>(); } set { Set(value); } }

        [XmlElement("JitterBufferDurationPtz")]
        [TelemetrySettingsProperty("JitterBufferDurationPtz", 15)]
        public uint JitterBufferDurationPtz { get { return Get<uint>(); } set { Set(value); } }

        [XmlElement("JitterBufferDurationAudio")]
        [TelemetrySettingsProperty("JitterBufferDurationAudio", 1000)]
        public uint JitterBufferDurationAudio { get { return Get<uint>(); } set { Set(value); } }

        [XmlElement("HardwareDecoderPixelRateLimit")]
        [TelemetrySettingsProperty("HardwareDecoderPixelRateLimit", -1)]
        public long HardwareDecoderPixelRateLimit { get { return Get<long>(); } set { Set(value); } }

        [XmlElement("IsKeepingStreamsOpenOnInactiveTabs")]
        [TelemetrySettingsProperty("IsKeepingStreamsOpenOnInactiveTabs", false)]
        public bool IsKeepingStreamsOpenOnInactiveTabs { get { return Get<bool>(); } set { Set(value); } }

        [XmlElement("DataSaveMode")]
        [TelemetrySettingsProperty("DataSaveMode", DataSaveMode.RemoteAccessOnly)]
        public DataSaveMode DataSaveMode { get { return Get<DataSaveMode>(); } set { Set(value); } }

        [XmlElement("UserInteractionIdleTimeInSeconds")]
        [TelemetrySettingsProperty("UserInteractionIdleTimeInSeconds", 300)]
        public uint UserInteractionIdleTimeInSeconds { get { return Get<uint>(); } set { Set(value); } }
        #endregion
        #region ClientSettingsBase Members

        /// <summary>
        /// Example: a loaded file with Custom mode and limit -1 ends up in Auto. Custom with a
        /// limit of 0 or more, or any other mode, is kept. The correction runs before
        /// base.LoadCompleted, so the base step sees the corrected mode.
        /// </summary>
        public override void LoadCompleted()
        {
            if (HardwareDecoderPixelRateLimit < 0 && HardwareDecodingMode == HardwareDecodingMode.Custom)
            {
                HardwareDecodingMode = HardwareDecodingMode.Auto;
            }

            base.LoadCompleted();
        }

        #endregion ClientSettingsBase Members

        /// <summary>
        /// Hidden or Visible jumps straight to DebugVisible, and DebugVisible goes back to Hidden.
        /// Any other value is left unchanged.
        /// </summary>
        private bool ToggleInformationDebugOverlay(object o)
        {
            switch (RenderInformationOverlayVisibility)
            {
                case RenderInformationOverlayVisibility.Hidden:
                case RenderInformationOverlayVisibility.Visible:
                    RenderInformationOverlayVisibility = RenderInformationOverlayVisibility.DebugVisible;
                    break;
                case RenderInformationOverlayVisibility.DebugVisible:
                    RenderInformationOverlayVisibility = RenderInformationOverlayVisibility.Hidden;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Three-step cycle Hidden, Visible, DebugVisible, Hidden. Pressing this twice from Hidden
        /// reaches the debug state that the other hotkey reaches in one press.
        /// </summary>
        private bool ToggleInformationOverlay(object o)
        {
            switch (RenderInformationOverlayVisibility)
            {
                case RenderInformationOverlayVisibility.Hidden:
                    RenderInformationOverlayVisibility = RenderInformationOverlayVisibility.Visible;
                    break;
                case RenderInformationOverlayVisibility.Visible:
                    RenderInformationOverlayVisibility = RenderInformationOverlayVisibility.DebugVisible;
                    break;
                case RenderInformationOverlayVisibility.DebugVisible:
                    RenderInformationOverlayVisibility = RenderInformationOverlayVisibility.Hidden;
                    break;
            }

            return true;
        }
    }
}
