using Telvonex.Core.DependencyInjection;
using System.Xml.Serialization;
using Client.Common.RenderWindow;
using Client.Application.Hotkey;
using System.Collections.Generic;
using System;
using Client.Application.Hotkey.Settings;
using Client.Common.Settings;
using Client.Views.Settings;
using Telvonex.MediaEngine.Streaming.Data;
using RenderMode = Telvonex.MediaEngine.Streaming.Data.RenderMode;

namespace Client.LiveView.Settings
{
    /// <summary>
    /// Interface for the renderer client settings.
    /// </summary>
    public interface IRenderingClientSettings : IClientSettingsBase, IHotkeyPlugin
    {
        /// <summary>
        /// Gets or sets the camera, renderwindow, hardware decoding.
        /// </summary>
        /// <value>
        /// The hardware decoding mode.
        /// </value>
        HardwareDecodingMode HardwareDecodingMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to drop frames to be able to display the latest.
        /// </summary>
        /// <value>
        ///   <c>true</c> if frame dropping is on; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// This feature doesn't apply for replay or snapshots, where quality should be guaranteed
        /// </remarks>
        bool AllowFrameDropping { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display video information camera, renderwindow, hardware decoding.
        /// </summary>
        /// <value>
        ///   <c>true</c> if hardware decoding mode indicator should be displayed; otherwise, <c>false</c>.
        /// </value>
        bool ShowRenderInformationOverlay { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display video information debug data.
        /// </summary>
        /// <value>
        ///   <c>true</c> if debug values should be displayed; otherwise, <c>false</c>.
        /// </value>
        bool InformationOverlayDebugMode { get; set; }

        /// <summary>
        /// Gets or sets the selected display adapter.
        /// </summary>
        /// <value>
        /// The selected display adapter.
        /// </value>
        DisplayAdapter SelectedDisplayAdapter { get; set; }
    
        /// <summary>
        /// Gets or sets the render mode.
        /// </summary>
        /// <value>
        /// The render mode.
        /// </value>
        RenderMode RenderMode { get; set; }

        /// <summary>
        /// Gets or sets the optimization preference.
        /// </summary>
        /// <value>
        /// The optimization preference.
        /// </value>
        OptimizationPreference OptimizationPreference { get; set; }

        /// <summary>
        /// Gets or sets a factor with which to decrease additional performance penalties caused by large quality distance.
        /// </summary>
        /// <value>
        /// The decrease quality upgrade sensitivity.
        /// </value>
        double LowerVideoQualityWeight { get; set; }

        /// <summary>
        /// Gets or sets the video quality resolution weight.
        /// </summary>
        /// <value>
        /// The video quality resolution weight.
        /// </value>
        double VideoQualityResolutionWeight { get; set; }

        /// <summary>
        /// Gets or sets the duration of the video jitter buffer. [in ms]
        /// </summary>
        /// <value>
        /// The duration of the video jitter buffer. [in ms]
        /// </value>
        uint JitterBufferDuration { get; set; }

        /// <summary>
        /// Gets or sets the duration of the PTZ jitter buffer. [in ms]
        /// </summary>
        /// <value>
        /// The duration of the PTZ jitter buffer. [in ms]
        /// </value>
        uint JitterBufferDurationPtz { get; set; }

        /// <summary>
        /// Gets or sets the duration of the audio jitter buffer. [in ms]
        /// </summary>
        /// <value>
        /// The duration of the audio jitter buffer. [in ms]
        /// </value>
        uint JitterBufferDurationAudio { get; set; }

        /// <summary>
        /// Gets or sets the hardware decoder's pixel rate limit.
        /// Pixel rate (bit per second) of the maximum videostream decodable on hardware
        /// </summary>
        /// <value>
        /// The hardware's decoder pixel rate limit.
        /// </value>
        long HardwareDecoderPixelRateLimit { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to keep streams opened regardless of the tab being in foreground or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if all streams should remain open; otherwise, <c>false</c>.
        /// </value>
        bool IsKeepingStreamsOpenOnInactiveTabs { get; set; }

        /// <summary>
        /// Should video be shown in door station popup
        /// </summary>
        bool ShowVideoInDoorStationPopup { get; set; }
    }

    /// <summary>
    /// Configures the rendering setting behavior.
    /// </summary>
    [SingleInstance]
    [Telvonex.Core.DependencyInjection.AcsOnly]
    [XmlRoot("Rendering")]
    public class RenderingClientSettings : ClientSettingsBase, IRenderingClientSettings
    {
        /// <summary>The name of the calling property, for the Get/Set calls that name it.</summary>
        private static string PropertyName([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) => propertyName;

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderingClientSettings"/> class.
        /// </summary>
        public RenderingClientSettings()
        {
            // These constructor values are the defaults for any setting absent from the loaded
            // file, since the getters read from the base class store by property name.
            LowerVideoQualityWeight = 2;
            VideoQualityResolutionWeight = 1;
            // Auto is also the mode LoadCompleted falls back to when Custom has no usable pixel
            // rate limit.
            HardwareDecodingMode = HardwareDecodingMode.Auto;
            AllowFrameDropping = true;
            InformationOverlayDebugMode = false;
            RenderMode = RenderMode.TelvonexVideoRenderer;
            OptimizationPreference = OptimizationPreference.Quality;
            // Jitter buffer durations are in milliseconds: 40 for video, 15 for PTZ and 1000 for
            // audio, so PTZ waits less than plain video.
            JitterBufferDuration = 40;
            JitterBufferDurationPtz = 15;
            JitterBufferDurationAudio = 1000;
            // A negative limit means no custom pixel rate has been set; LoadCompleted relies on
            // this to reject HardwareDecodingMode.Custom.
            HardwareDecoderPixelRateLimit = -1;
            IsKeepingStreamsOpenOnInactiveTabs = false;
            ShowVideoInDoorStationPopup = true;
            // No hot key of its own: in the workspace start Ctrl+I flips ShowRenderInformationOverlay
            // (which nothing reads) through the Hot keys dialog's function (ApplicationHotkeysFunctions.InformationOverlay),
            // and the tab start's overlay key is Views/Settings/RenderingClientSettings'.
            Hotkeys = new Dictionary<HotkeyName, Func<object, bool>>();
        }

        /// <summary>
        /// Gets the hotkeys in this plugin.
        /// </summary>
        /// <value>
        /// The hotkeys contains as many hotkeys as this plugin supports.
        /// </value>
        [XmlIgnore]
        public IDictionary<HotkeyName, Func<object, bool>> Hotkeys { get; }

        /// <summary>
        /// Gets or sets whether to use Intel Quick Sync Video hardware decoding or not
        /// </summary>
        /// <value>
        /// The hardware decoding mode.
        /// </value>
        [XmlElement(nameof(HardwareDecodingMode))]
        public HardwareDecodingMode HardwareDecodingMode
        {
            // Values are stored in the base class under the property name, so renaming a property
            // also changes the key it reads and writes.
            get => Get<HardwareDecodingMode>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets a value indicating whether to drop frames to be able to display the latest.
        /// </summary>
        /// <value>
        ///   <c>true</c> if frame dropping is on; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// This feature doesn't apply for replay or snapshots, where quality should be guaranteed
        /// </remarks>
        [XmlElement(nameof(AllowFrameDropping))]
        public bool AllowFrameDropping
        {
            get => Get<bool>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display video information camera, renderwindow, hardware decoding.
        /// </summary>
        /// <value>
        ///   <c>true</c> if hardware decoding mode indicator should be displayed; otherwise, <c>false</c>.
        /// </value>
        [XmlIgnore]
        public bool ShowRenderInformationOverlay
        {
            // XmlIgnore keeps the overlay flag out of the settings file, so it starts false on
            // each run and only the hotkey or code changes it.
            get => Get<bool>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Unlike ShowRenderInformationOverlay, the debug flag is serialized and survives a
        /// restart.
        /// </summary>
        [XmlElement(nameof(InformationOverlayDebugMode))]
        public bool InformationOverlayDebugMode
        {
            get => Get<bool>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets the name of the selected display adapter.
        /// </summary>
        /// <value>
        /// The name of the selected display adapter.
        /// </value>
        [XmlElement(nameof(DisplayAdapter))]
        public DisplayAdapter SelectedDisplayAdapter
        {
            // The XML element is named DisplayAdapter, not SelectedDisplayAdapter, so renaming the
            // attribute argument would orphan existing files.
            get => Get<DisplayAdapter>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets the render mode.
        /// </summary>
        /// <value>
        /// The render mode.
        /// </value>
        [XmlElement(nameof(RenderMode))]
        public RenderMode RenderMode
        {
            get => Get<RenderMode>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets the optimization preference.
        /// </summary>
        /// <value>
        /// The optimization preference.
        /// </value>
        [XmlElement(nameof(OptimizationPreference))]
        public OptimizationPreference OptimizationPreference
        {
            get => Get<OptimizationPreference>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets a factor with which to decrease additional performance penalties caused by large quality distance.
        /// </summary>
        /// <value>
        /// The decrease quality upgrade sensitivity.
        /// </value>
        [XmlElement(nameof(LowerVideoQualityWeight))]
        public double LowerVideoQualityWeight
        {
            // Defaults to 2, twice the resolution weight of 1.
            get => Get<double>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets the video quality resolution weight.
        /// </summary>
        /// <value>
        /// The video quality resolution weight.
        /// </value>
        [XmlElement(nameof(VideoQualityResolutionWeight))]
        public double VideoQualityResolutionWeight
        {
            get => Get<double>(PropertyName());
            set => Set(value, PropertyName());
        }
        
        /// <summary>
        /// Gets or sets the duration of the video jitter buffer. [in ms]
        /// </summary>
        /// <value>
        /// The duration of the video jitter buffer. [in ms]
        /// </value>
        [XmlElement(nameof(JitterBufferDuration))]
        public uint JitterBufferDuration
        {
            get => Get<uint>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets the duration of the PTZ jitter buffer. [in ms]
        /// </summary>
        /// <value>
        /// The duration of the PTZ jitter buffer. [in ms]
        /// </value>
        [XmlElement(nameof(JitterBufferDurationPtz))]
        public uint JitterBufferDurationPtz
        {
            get => Get<uint>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets the duration of the audio jitter buffer. [in ms]
        /// </summary>
        /// <value>
        /// The duration of the audio jitter buffer. [in ms]
        /// </value>
        [XmlElement(nameof(JitterBufferDurationAudio))]
        public uint JitterBufferDurationAudio
        {
            get => Get<uint>(PropertyName());
            set => Set(value, PropertyName());
        }
        
        /// <summary>
        /// Gets or sets the hardware decoder's pixel rate limit.
        /// Pixel rate (bit per second) of the maximum videostream decodable on hardware
        /// </summary>
        /// <value>
        /// The hardware's decoder pixel rate limit.
        /// </value>
        [XmlElement(nameof(HardwareDecoderPixelRateLimit))]
        public long HardwareDecoderPixelRateLimit
        {
            // Kept as a signed long so that -1 can stand for "not set"; a negative value together
            // with Custom mode is reset on load.
            get => Get<long>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Gets or sets a value indicating whether to keep streams opened regardless of the tab being in foreground or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if all streams should remain open; otherwise, <c>false</c>.
        /// </value>
        [XmlElement(nameof(IsKeepingStreamsOpenOnInactiveTabs))]
        public bool IsKeepingStreamsOpenOnInactiveTabs
        {
            get => Get<bool>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Should video be shown in door station popup
        /// </summary>
        [XmlElement(nameof(ShowVideoInDoorStationPopup))]
        public bool ShowVideoInDoorStationPopup
        {
            get => Get<bool>(PropertyName());
            set => Set(value, PropertyName());
        }

        /// <summary>
        /// Called when settings are completely loaded - a chance to do some validation
        /// </summary>
        public override void LoadCompleted()
        {
            // Custom decoding with a negative pixel rate limit has nothing to decode against, so
            // the mode falls back to Auto before the base class finishes loading.
            if (HardwareDecoderPixelRateLimit < 0 && HardwareDecodingMode == HardwareDecodingMode.Custom)
            {
                HardwareDecodingMode = HardwareDecodingMode.Auto;
            }

            // The base call comes after the correction so that whatever it does on completion sees
            // the corrected mode.
            base.LoadCompleted();
        }
    }
}
