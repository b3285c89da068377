/*
 * Rendering and streaming options with change notification: hardware decoding mode and pixel-rate
 * limit, frame dropping, overlay visibility, display adapter, render mode, optimization preference
 * and quality weights, jitter buffers, periodic live-stream restart, keeping streams open on
 * inactive tabs, data saving and user idle time.
 */
using System.ComponentModel;
using Client.Common.RenderWindow;
using Telvonex.MediaEngine.Streaming.Data;

namespace Client.Views.Settings
{
    public interface IRenderingClientSettings : INotifyPropertyChanged
    {
        HardwareDecodingMode HardwareDecodingMode { get; set; }

        bool AllowFrameDropping { get; set; }

        RenderInformationOverlayVisibility RenderInformationOverlayVisibility { get; set; }

        DisplayAdapter SelectedDisplayAdapter { get; set; }

        RenderMode RenderMode { get; set; }

        OptimizationPreference OptimizationPreference { get; set; }

        double LowerVideoQualityWeight { get; set; }

        double VideoQualityResolutionWeight { get; set; }

        bool IgnoreFrameTimeInLiveView { get; set; }

        int PeriodicLiveStreamRestartInSeconds { get; set; }

        /// <summary>
        /// Three separate uint jitter buffer durations: general, PTZ and audio.
        /// </summary>
        uint JitterBufferDuration { get; set; }

        uint JitterBufferDurationPtz { get; set; }

        uint JitterBufferDurationAudio { get; set; }
        long HardwareDecoderPixelRateLimit { get; set; }
        bool IsKeepingStreamsOpenOnInactiveTabs { get; set; }

        DataSaveMode DataSaveMode { get; set; }

        uint UserInteractionIdleTimeInSeconds { get; set; }
    }
}
