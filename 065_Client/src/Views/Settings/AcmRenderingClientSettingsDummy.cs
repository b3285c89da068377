/*
 * Rendering client settings class marked AcmOnly and SingleInstance for IRenderingClientSettings.
 * Every member is a plain auto-property that keeps whatever a caller assigns and raises no
 * PropertyChanged from this class.
 */
using System.ComponentModel;
using Telvonex.Core.DependencyInjection;
using CA.Core.FeatureToggling;
using Client.Common.RenderWindow;
using Telvonex.MediaEngine.Streaming.Data;

namespace Client.Views.Settings
{
    /// <summary>
    /// Dummy rendering client settings, used only for ACM.
    /// Returning default values.
    /// </summary>
    [SingleInstance(typeof(IRenderingClientSettings))]
    [AcmOnly]
    // ReSharper disable once UnusedType.Global
    public class AcmRenderingClientSettingsDummy : IRenderingClientSettings
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Enum-typed settings start at the enum member whose value is zero.
        /// </summary>
        public HardwareDecodingMode HardwareDecodingMode { get; set; }
        public bool AllowFrameDropping { get; set; }
        public bool ShowRenderInformationOverlay { get; set; }
        public bool InformationOverlayDebugMode { get; set; }
        /// <summary>
        /// Starts null until a caller assigns an adapter.
        /// </summary>
        public DisplayAdapter SelectedDisplayAdapter { get; set; }
        public RenderMode RenderMode { get; set; }
        public OptimizationPreference OptimizationPreference { get; set; }
        public double LowerVideoQualityWeight { get; set; }
        public double VideoQualityResolutionWeight { get; set; }
        public bool IgnoreFrameTimeInLiveView { get; set; }
        /// <summary>
        /// The three jitter buffer durations start at zero.
        /// </summary>
        public uint JitterBufferDuration { get; set; }
        public uint JitterBufferDurationPtz { get; set; }
        public uint JitterBufferDurationAudio { get; set; }
        public long HardwareDecoderPixelRateLimit { get; set; }
        public bool IsKeepingStreamsOpenOnInactiveTabs { get; set; }
        public RenderInformationOverlayVisibility RenderInformationOverlayVisibility { get; set; }
        /// <summary>
        /// Starts at zero, as do the other numeric settings below.
        /// </summary>
        public int PeriodicLiveStreamRestartInSeconds { get; set; }
        public DataSaveMode DataSaveMode { get; set; }
        public uint UserInteractionIdleTimeInSeconds { get; set; }
    }
}
