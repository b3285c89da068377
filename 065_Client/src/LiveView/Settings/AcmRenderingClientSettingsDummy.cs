using System;
using System.Collections.Generic;
using System.ComponentModel;
using Client.Application.Hotkey.Settings;
using Telvonex.Core.DependencyInjection;
using CA.Core.FeatureToggling;
using Client.Common.RenderWindow;
using Client.Common.UI.Controls.LiveView;
using Telvonex.MediaEngine.Streaming.Data;
// the enum IRenderingClientSettings names (Client.Views.Settings)
using OptimizationPreference = Client.Views.Settings.OptimizationPreference;

namespace Client.LiveView.Settings
{
    /// <summary>
    /// Placeholder settings for one product flavour; the properties are only stored, and
    /// PropertyChanged is never raised.
    /// </summary>
    [AcmOnly]
    [SingleInstance]
    public class AcmRenderingClientSettingsDummy : IRenderingClientSettings
    {
        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Gets or sets the hardware decoding mode.
        /// </summary>
        public HardwareDecodingMode HardwareDecodingMode { get; set; }

        /// <summary>
        /// Gets or sets the flag allowing frame dropping.
        /// </summary>
        public bool AllowFrameDropping { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to shows the render information overlay.
        /// </summary>
        public bool ShowRenderInformationOverlay { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether to use debug output in the render information overlay
        /// </summary>
        public bool InformationOverlayDebugMode { get; set; }

        /// <summary>
        /// Gets or sets the selected display adapter.
        /// </summary>
        public DisplayAdapter SelectedDisplayAdapter { get; set; }

        /// <summary>
        /// Gets or sets the render mode.
        /// </summary>
        public RenderMode RenderMode { get; set; }

        /// <summary>
        /// Gets or sets the optimiztion preference.
        /// Example: If latency is preferred over smoothness.
        /// </summary>
        public OptimizationPreference OptimizationPreference { get; set; }

        /// <summary>
        /// Gets or sets the weight for when to switch between full resolution and low quality
        /// </summary>
        public double LowerVideoQualityWeight { get; set; }

        /// <summary>
        /// Gets or sets the weight for when to request lower resolution for incoming video from server.
        /// </summary>
        public double VideoQualityResolutionWeight { get; set; }

        /// <summary>
        /// The configurable jitter buffer duration in milliseconds.
        /// This will help to deal with stream irregularities such as corrupt frames, packet drops etc.
        /// </summary>
        public uint JitterBufferDuration { get; set; }

        /// <summary>
        /// The configurable jitter buffer duration in milliseconds, for PTZ streams.
        /// This will help to deal with stream irregularities such as corrupt frames, packet drops etc.
        /// </summary>
        public uint JitterBufferDurationPtz { get; set; }

        /// <summary>
        /// The configurable jitter buffer duration in milliseconds, for Audio streams.
        /// This will help to deal with stream irregularities such as corrupt frames, packet drops etc.
        /// </summary>
        public uint JitterBufferDurationAudio { get; set; }

        /// <summary>
        /// The hardware decoder pixel rate limit in millipixels per second.
        /// If a stream's pixel rate is above the limit, it will be decoded in software.
        /// </summary>
        public long HardwareDecoderPixelRateLimit { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not to keep streams of invisible tabs open or close them
        /// </summary>
        public bool IsKeepingStreamsOpenOnInactiveTabs { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not to show video from door stations in popup
        /// </summary>
        public bool ShowVideoInDoorStationPopup { get; set; }

        /// <summary>
        /// No hotkeys: the dictionary stays empty.
        /// </summary>
        public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; } = new Dictionary<HotkeyName, Func<object, bool>>();
    }
}
