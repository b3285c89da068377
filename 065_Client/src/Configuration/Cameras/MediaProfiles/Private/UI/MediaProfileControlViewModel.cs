/*
 * Holds the editable settings of one media profile tier (High, Medium or Low) for one or more
 * cameras at once, for a configuration view. SetConfiguration reads the given camera
 * configurations and shows a value only when every camera with that tier agrees on it. Otherwise
 * it falls back to a sentinel such as -1, null or an empty string. It then returns a value
 * snapshot from GetCopy, which IsSameAs can later compare against. PopulateVideoFormats and
 * PopulateVideoResolutions fill the dependent pick lists for the chosen encoder and format,
 * pushing list and selection updates through the dispatcher service. Changes to the selected
 * format and encoder, and completion of the format list, are reported by events that carry the
 * tier.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CA.Core.Telemetering.Attributes;
using Client.Configuration.Cameras.MediaProfiles.Private.UI.ConfigurationView;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI
{
    /// <summary>
    /// One instance per tier. The tier is fixed at construction and decides which per-camera
    /// profile every query below reads.
    /// </summary>
    public class MediaProfileControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Used to push list and selection changes onto the UI thread. It is null in copies made by
        /// GetCopy, so the Populate methods must not be called on a copy.
        /// </summary>
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Asked whether all cameras record to the recorder, which narrows the offered formats. It
        /// is also null in copies.
        /// </summary>
        private readonly ICameraRecordingStorageFacade cameraRecordingStorageFacade;

        /// <summary>
        /// Fixed choices for the strength picker. A value that differs across cameras is stored as
        /// (ZipStreamStrength)(-1), which is not in this list.
        /// </summary>
        public ObservableCollection<ZipStreamStrength> ZipStreamStrengths { get; } = new ObservableCollection<ZipStreamStrength>()
        {
            ZipStreamStrength.NotSet,
            ZipStreamStrength.Off,
            ZipStreamStrength.Light,
            ZipStreamStrength.Medium,
            ZipStreamStrength.Strong,
            ZipStreamStrength.Extreme,
            ZipStreamStrength.Unlimited
        };

        /// <summary>
        /// Raised by the SelectedVideoFormat setter on every assignment, including those made by
        /// format filtering and by GetCopy on the copy. The args carry the tier, so one handler can
        /// serve several view models.
        /// </summary>
        public event EventHandler<MediaProfileEventArgs> VideoFormatChanged;

        /// <summary>
        /// Raised on every SelectedVideoEncoder assignment, including the one PopulateVideoEncoders
        /// makes inside its dispatched action.
        /// </summary>
        public event EventHandler<MediaProfileEventArgs> VideoEncodingChanged;

        /// <summary>
        /// Raised after the asynchronous format filtering has replaced VideoFormats and
        /// SelectedVideoFormat, so listeners know the default format is in place.
        /// </summary>
        public event EventHandler<MediaProfileEventArgs> DefaultVideoFormatChanged;

        public MediaProfileControlViewModel(MediaProfileType mediaProfileType, IDispatcherService dispatcherService,
            ICameraRecordingStorageFacade cameraRecordingStorageFacade)
        {
            Type = mediaProfileType;
            this.dispatcherService = dispatcherService;
            this.cameraRecordingStorageFacade = cameraRecordingStorageFacade;
            VideoEncoders = new ConcurrentObservableCollection<VideoEncoderCapabilitiesDto>();
            VideoFormats = new ConcurrentObservableCollection<string>();
            VideoResolutions = new ConcurrentObservableCollection<ImageResolution>();
            // Zipstream controls start visible and compatible until SetConfiguration or
            // ShowZipStreamDependingOnVideoFormat decides otherwise.
            ShowZipStreamStrength = true;
            ShowOptimizedForStorage = true;
            AnyZipStreamCompatibleEncoding = true;
            // An empty string means no format is chosen, and ShowZipStreamDependingOnVideoFormat
            // reads it that way. This assignment raises VideoFormatChanged, but no handler can be
            // subscribed yet.
            SelectedVideoFormat = string.Empty;

            SetTitle();
        }

        /// <summary>
        /// Formatted with the invariant culture from the resource text and MaxFrameRate. It has no
        /// stored value, so the MaxFrameRate setter raises its change notification.
        /// </summary>
        public string
            FrameRateToolTip => String.Format(CultureInfo.InvariantCulture, Resources.FrameRateToolTip, MaxFrameRate);

        public MediaProfileType Type { get; }

        public IConcurrentObservableCollection<string> VideoFormats
        {
            get => Get<IConcurrentObservableCollection<string>>();
            set => Set(value);
        }

        [TelemetryProperty("VideoFormat")]
        public string SelectedVideoFormat
        {
            get => Get<string>();
            set
            {
                Set(value);
                VideoFormatChanged?.Invoke(this, new MediaProfileEventArgs(Type));
            }
        }

        public IConcurrentObservableCollection<VideoEncoderCapabilitiesDto> VideoEncoders
        {
            get => Get<IConcurrentObservableCollection<VideoEncoderCapabilitiesDto>>();
            set => Set(value);
        }

        public VideoEncoderCapabilitiesDto SelectedVideoEncoder
        {
            get => Get<VideoEncoderCapabilitiesDto>();
            set
            {
                Set(value);
                VideoEncodingChanged?.Invoke(this, new MediaProfileEventArgs(Type));
            }
        }

        public bool ShowVideoEncoder
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string Title
        {
            get => Get<string>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<ImageResolution> VideoResolutions
        {
            get => Get<IConcurrentObservableCollection<ImageResolution>>();
            set => Set(value);
        }

        [TelemetryProperty("VideoResolution")]
        public ImageResolution SelectedVideoResolution
        {
            get => Get<ImageResolution>();
            set => Set(value);
        }

        [TelemetryProperty("Compression")]
        public int Compression
        {
            get => Get<int>();
            set => Set(value);
        }

        [TelemetryProperty("FrameRate")]
        public int FrameRate
        {
            get => Get<int>();
            set => Set(value);
        }

        public ZipStreamStrength SelectedZipStreamStrength
        {
            get => Get<ZipStreamStrength>();
            set => Set(value);
        }

        public bool? IsOptimizedForStorage
        {
            get => Get<bool?>();
            set => Set(value);
        }

        public bool ShowZipStreamStrength
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ShowOptimizedForStorage
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Recomputed only while zipstream strength is shown; it is false when neither the chosen
        /// format nor the cameras' encodings allow zipstream.
        /// </summary>
        public bool AnyZipStreamCompatibleEncoding
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Upper bound for the frame rate, taken from the format capabilities in
        /// PopulateVideoResolutions.
        /// </summary>
        public int MaxFrameRate
        {
            get => Get<int>();
            set
            {
                Set(value);
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FrameRateToolTip)));
            }
        }

        public string StreamParameters
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Plain auto-property: it raises no change notification and is neither copied by GetCopy
        /// nor compared by IsSameAs.
        /// </summary>
        public bool? RemovableOverlay { get; set; }

        /// <summary>
        /// Loads this tier's aggregated values and returns a snapshot of them, or null when
        /// cancellation is seen between steps. Properties set before the cancellation keep their
        /// new values. Each OnlyOrDefault call gives a value only when all cameras share it: frame
        /// rates 25 and 25 give 25, while 25 and 30 give null and so -1.
        /// </summary>
        public MediaProfileControlViewModel SetConfiguration(IEnumerable<MediaProfileConfigurationsDto> cameraMediaProfileConfigurationsDtos, CancellationToken ct)
        {
            // Materialized once because the queries below enumerate the input several times.
            var configurations = cameraMediaProfileConfigurationsDtos.ToList().AsReadOnly();
            ShowVideoEncoder = configurations.Any(p => p.NeedVideoEncoder && HasProfile(p));

            // Sets the encoder list and selection through the dispatcher.
            PopulateVideoEncoders(configurations);
            if (ct.IsCancellationRequested) return null;
            FrameRate = OnlyOrDefault(GetCurrentFrameRates(configurations)) ?? -1;
            if (ct.IsCancellationRequested) return null;
            Compression = OnlyOrDefault(GetCurrentCompressions(configurations)) ?? -1;
            if (ct.IsCancellationRequested) return null;
            // A profile without a video profile contributes null, so null alongside a real
            // strength counts as disagreement and yields -1 cast to the enum.
            SelectedZipStreamStrength = OnlyOrDefault(GetCameraMediaProfileDtos(configurations).Select(c => c.VideoProfile?.ZipStreamStrength).Distinct()) ?? (ZipStreamStrength)(-1);
            if (ct.IsCancellationRequested) return null;
            // A null names list is not counted, because the null-propagated result compared with
            // false is not equal.
            ShowOptimizedForStorage = configurations.Any(d => d.VideoCapabilities?.SupportedZipStreamProfileNames?.IsEmpty() == false);
            // GetValueOrDefault turns a missing or mixed profile name into the type's default
            // before the conversion to bool.
            IsOptimizedForStorage = OnlyOrDefault(GetCameraMediaProfileDtos(configurations).Select(cameraMediaProfileDto => cameraMediaProfileDto.VideoProfile?.ZipstreamProfileName).Distinct()).GetValueOrDefault().ToBoolFromZipStreamProfileName();
            if (ct.IsCancellationRequested) return null;
            // Null when the cameras' stream parameters differ; IsSameAs treats null and empty
            // alike.
            StreamParameters = OnlyOrDefault(GetCurrentStreamingParameters(configurations));
            if (ct.IsCancellationRequested) return null;

            // The snapshot is the baseline that callers compare against later with IsSameAs.
            return GetCopy();
        }

        /// <summary>
        /// Copies only the selected values, not the lists, MaxFrameRate, visibility flags or
        /// RemovableOverlay. The copy gets no services, so it only stores and compares values. Its
        /// setters still raise the selection events, but the copy starts with no subscribers.
        /// </summary>
        public MediaProfileControlViewModel GetCopy()
        {
            var copy = new MediaProfileControlViewModel(Type, null, null)
            {
                SelectedVideoEncoder = SelectedVideoEncoder,
                SelectedVideoFormat = SelectedVideoFormat,
                SelectedVideoResolution = SelectedVideoResolution,
                FrameRate = FrameRate,
                Compression = Compression,
                SelectedZipStreamStrength=SelectedZipStreamStrength, 
                IsOptimizedForStorage=IsOptimizedForStorage,
                StreamParameters = StreamParameters,
            };
            return copy;
        }

        /// <summary>
        /// Compares the same fields GetCopy copies, with the encoder compared by ==. A null
        /// SelectedVideoResolution makes the result false even when the other one is also null.
        /// Null and empty stream parameters count as equal.
        /// </summary>
        public bool IsSameAs(MediaProfileControlViewModel other)
        {
            if (other == null)
                return false;

            return SelectedVideoEncoder == other.SelectedVideoEncoder &&
                   SelectedVideoFormat == other.SelectedVideoFormat &&
                   (SelectedVideoResolution?.Equals(other.SelectedVideoResolution) ?? false) &&
                   FrameRate == other.FrameRate &&
                   Compression == other.Compression &&
                   SelectedZipStreamStrength == other.SelectedZipStreamStrength &&
                   IsOptimizedForStorage == other.IsOptimizedForStorage &&
                   (StreamParameters ?? string.Empty) == (other.StreamParameters ?? string.Empty);
        }

        /// <summary>
        /// Stores the visibility decided by the caller. AnyZipStreamCompatibleEncoding is
        /// recomputed only when strength is shown; otherwise it keeps its previous value.
        /// </summary>
        public void ShowZipStreamDependingOnVideoFormat(IEnumerable<MediaProfileConfigurationsDto> dtos,
            bool showZipStreamStrength, bool showOptimizeForStorage)
        {
            ShowZipStreamStrength = showZipStreamStrength;
            ShowOptimizedForStorage = showOptimizeForStorage;
            if (ShowZipStreamStrength)
            {
                // True when some camera that supports zipstream has a profile of this tier encoded
                // as H.264, H.265 or AV1.
                var anyCompatibleEncoding = GetCameraMediaProfileDtos(dtos
                        .Where(c => c.VideoCapabilities?.SupportsZipStream ?? false))
                    .Any(p => p.VideoProfile is { Encoding: VideoEncodingDto.H264 } or
                        { Encoding: VideoEncodingDto.H265 } or
                        { Encoding: VideoEncodingDto.Av1 });

                var anyEncodingNotChosen = string.IsNullOrEmpty(SelectedVideoFormat);
                // && binds tighter than ||. With no format chosen, the answer comes from the
                // cameras' encodings. With a chosen format only its display text counts: "H.265"
                // gives true, and any other format gives false whatever the cameras support.
                AnyZipStreamCompatibleEncoding =
                    anyEncodingNotChosen && anyCompatibleEncoding ||
                    SelectedVideoFormat == "H.264" ||
                    SelectedVideoFormat == "H.265" ||
                    SelectedVideoFormat == "AV1";
            }
        }

        /// <summary>
        /// Returns before VideoFormats changes, because the filtering task is started and not
        /// awaited. DefaultVideoFormatChanged marks its completion.
        /// </summary>
        public void PopulateVideoFormats(IReadOnlyList<MediaProfileConfigurationsDto> mediaProfileConfigurationsDtos,
            VideoEncoderCapabilitiesDto selectedVideoEncoder)
        {
            // Encodings are limited to the selected encoder's token and to this tier; a null
            // encoder passes a null token.
            var allVideoEncodings = StreamingProfilesHelper.GetVideoEncodings(mediaProfileConfigurationsDtos,
                selectedVideoEncoder?.VideoEncoderToken,
                Type);
            FilterAvailableFormatsIfRecorderAsync(allVideoEncodings, mediaProfileConfigurationsDtos);
        }

        /// <summary>
        /// Rebuilds the resolution list for the given encoder and format and picks the shared
        /// current resolution if it is offered. It also updates MaxFrameRate.
        /// </summary>
        public void PopulateVideoResolutions(IReadOnlyList<MediaProfileConfigurationsDto> mediaProfileConfigurationsDtos,
            VideoEncoderCapabilitiesDto selectedVideoEncoder, string selectedVideoFormat)
        {
            var imageResolutions =
                StreamingProfilesHelper.GetVideoResolutions(mediaProfileConfigurationsDtos,
                    selectedVideoEncoder?.VideoEncoderToken,
                    selectedVideoFormat);

            // Numeric resolutions come first, largest pixel count first: 1920x1080 (2,073,600)
            // comes before 1280x720 (921,600). Text resolutions follow in alphabetical order.
            var videoResolutions = new ConcurrentObservableCollection<ImageResolution>();
            videoResolutions.AddRange(imageResolutions.Distinct((x, y) => x.Equals(y))
                .Select(r => r as NumericImageResolution)
                .Where(r => r != null)
                .OrderByDescending(r => r.Height * r.Width));
            videoResolutions.AddRange(imageResolutions.Distinct((x, y) => x.Equals(y))
                .Select(r => r as TextImageResolution)
                .Where(r => r != null)
                .OrderBy(r => r.ResolutionText));

            // Falls back to NullResolution when cameras disagree or none has a resolution.
            var selectedVideoResolution = OnlyOrDefault(GetCurrentVideoResolutions(mediaProfileConfigurationsDtos)) ??
                                          NumericImageResolution.NullResolution;

            // Keeps the list from being empty, so the picker still holds the current value.
            if (!videoResolutions.Any())
                videoResolutions.Add(selectedVideoResolution);

            // With several configurations an extra NullResolution entry is offered, matching the
            // fallback used when they disagree.
            if (mediaProfileConfigurationsDtos.Count() > 1)
                videoResolutions.Add(NumericImageResolution.NullResolution);

            // If the current resolution is not offered, the first entry is chosen, for example the
            // largest numeric resolution.
            if (videoResolutions.All(r => selectedVideoResolution?.Equals(r) != true))
            {
                selectedVideoResolution = videoResolutions.FirstOrDefault() ?? NumericImageResolution.NullResolution;
            }

            // The list is swapped before the selection so that TrySetSelectedVideoResolution
            // searches the new list.
            dispatcherService.DispatchOnUIThread(() =>
            {
                VideoResolutions = videoResolutions;
                TrySetSelectedVideoResolution(selectedVideoResolution);
            });

            // Uses the largest max frame rate across matching format capabilities, or the current
            // FrameRate when none match. The setter also refreshes FrameRateToolTip.
            MaxFrameRate = GetCurrentMaxFrameRate(mediaProfileConfigurationsDtos, selectedVideoEncoder,
                selectedVideoFormat) ??
                           FrameRate;
        }

        /// <summary>
        /// Offers the encoders of configurations that need one and have this tier, without repeated
        /// tokens. It selects the encoder whose token all cameras share, otherwise
        /// VideoEncoderCapabilitiesDto.Empty.
        /// </summary>
        private void PopulateVideoEncoders(IReadOnlyList<MediaProfileConfigurationsDto> mediaProfileConfigurationsDtos)
        {
            var allVideoEncoders = StreamingProfilesHelper.GetVideoEncoders(mediaProfileConfigurationsDtos.Where(p => p.NeedVideoEncoder && HasProfile(p)))
                    .Distinct((a, b) => a.VideoEncoderToken == b.VideoEncoderToken);

            var videoEncoders = new ConcurrentObservableCollection<VideoEncoderCapabilitiesDto>();
            videoEncoders.AddRange(allVideoEncoders);

            var selectedVideoEncoderToken = OnlyOrDefault(GetCurrentVideoEncoders(mediaProfileConfigurationsDtos));
            var selectedVideoEncoder = videoEncoders
                .FirstOrDefault(e => e.VideoEncoderToken == selectedVideoEncoderToken) ??
                VideoEncoderCapabilitiesDto.Empty;

            if (!videoEncoders.Any())
                videoEncoders.Add(selectedVideoEncoder);

            // With several configurations, Empty is offered as an entry so a mixed selection still
            // has a matching item.
            if (mediaProfileConfigurationsDtos.Count() > 1)
                videoEncoders.Add(VideoEncoderCapabilitiesDto.Empty);

            // The list is set before the selection; assigning SelectedVideoEncoder here raises
            // VideoEncodingChanged inside the dispatched action.
            dispatcherService.DispatchOnUIThread(() =>
            {
                VideoEncoders = videoEncoders;
                SelectedVideoEncoder = selectedVideoEncoder;
            });
        }

        private IEnumerable<string> GetCurrentVideoEncoders(
            IEnumerable<MediaProfileConfigurationsDto> mediaProfileConfigurationsDtos)
        {
            return GetCameraMediaProfileDtos(mediaProfileConfigurationsDtos).Select(c => c.VideoEncoderToken).Distinct();
        }

        /// <summary>
        /// Returns null when no capability matches, so the caller can fall back to the current
        /// frame rate.
        /// </summary>
        private static int? GetCurrentMaxFrameRate(IEnumerable<MediaProfileConfigurationsDto> mediaProfileConfigurationsDtos,
            VideoEncoderCapabilitiesDto selectedVideoEncoder, string selectedVideoFormat)
        {
            var frameRates =
                StreamingProfilesHelper.GetVideoFormatCapabilities(mediaProfileConfigurationsDtos,
                    selectedVideoEncoder?.VideoEncoderToken, selectedVideoFormat)
                    .Select(c => c.MaxFrameRate).ToList();

            return !frameRates.Any() ? (int?)null : frameRates.Max();
        }

        /// <summary>
        /// Uses display strings so the values match the entries of VideoFormats; a profile without
        /// a video profile contributes null.
        /// </summary>
        private IEnumerable<string> GetCurrentVideoFormats(
            IEnumerable<MediaProfileConfigurationsDto> mediaProfileConfigurationsDtos)
        {
            return GetCameraMediaProfileDtos(mediaProfileConfigurationsDtos)
                .Select(c => c.VideoProfile?.Encoding.ToDisplayString()).Distinct();
        }

        /// <summary>
        /// The comparison never treats null as equal to anything, so a null resolution next to real
        /// ones stays a separate value and OnlyOrDefault then gives null.
        /// </summary>
        private IEnumerable<ImageResolution> GetCurrentVideoResolutions(
            IEnumerable<MediaProfileConfigurationsDto> mediaProfileConfigurationsDtos)
        {
            return GetCameraMediaProfileDtos(mediaProfileConfigurationsDtos)
                .Select(c => (c.VideoProfile?.Resolution).ToImageResolution()).Distinct((x, y) => x != null && y != null && x.Equals(y));
        }

        private IEnumerable<int?> GetCurrentCompressions(IEnumerable<MediaProfileConfigurationsDto> mediaProfileConfigurationsDtos)
        {
            return GetCameraMediaProfileDtos(mediaProfileConfigurationsDtos).Select(c => c.VideoProfile?.Compression).Distinct();
        }

        private IEnumerable<int?> GetCurrentFrameRates(IEnumerable<MediaProfileConfigurationsDto> mediaProfileConfigurationsDtos)
        {
            return GetCameraMediaProfileDtos(mediaProfileConfigurationsDtos).Where(c => c != null).Select(c => c.VideoProfile?.FrameRate).Distinct();
        }

        private IEnumerable<string> GetCurrentStreamingParameters(
            IEnumerable<MediaProfileConfigurationsDto> cameraMediaProfilesDtos)
        {
            return GetCameraMediaProfileDtos(cameraMediaProfilesDtos).Where(c => c != null).Select(c => c.StreamParameters)
                .Distinct();
        }

        /// <summary>
        /// Returns the element when the sequence holds exactly one, otherwise default, which is
        /// null for references and nullable values. Empty input and disagreement therefore look the
        /// same. Callers pass distinct values, so {25, 30} gives null.
        /// </summary>
        private static T OnlyOrDefault<T>(IEnumerable<T> list)
        {
            IList<T> resultList = list.ToList();
            if (resultList.Count == 1)
                return resultList.First();
            return default(T);
        }

        private void SetTitle()
        {
            Title = StreamingProfilesHelper.ToLocalizedMediaProfileName(Type);
        }

        /// <summary>
        /// Picks this tier's profile from each configuration and skips configurations without one.
        /// Evaluation is deferred, so each enumeration re-reads the input. Any other Type value
        /// throws.
        /// </summary>
        private IEnumerable<CameraMediaProfileDto> GetCameraMediaProfileDtos(
            IEnumerable<MediaProfileConfigurationsDto> mediaProfileConfigurationsDtos)
        {
            switch (Type)
            {
                case MediaProfileType.High:
                    return mediaProfileConfigurationsDtos.Where(c => c.HighCameraMediaProfileDto != null)
                        .Select(c => c.HighCameraMediaProfileDto);
                case MediaProfileType.Medium:
                    return mediaProfileConfigurationsDtos.Where(c => c.MediumCameraMediaProfileDto != null)
                        .Select(c => c.MediumCameraMediaProfileDto);
                case MediaProfileType.Low:
                    return mediaProfileConfigurationsDtos.Where(c => c.LowCameraMediaProfileDto != null)
                        .Select(c => c.LowCameraMediaProfileDto);
                default:
                    throw new ArgumentOutOfRangeException(nameof(Type));
            }
        }
        
        /// <summary>
        /// Same tier choice as GetCameraMediaProfileDtos, applied to a single configuration.
        /// </summary>
        private bool HasProfile(MediaProfileConfigurationsDto mediaProfileConfigurationsDto)
        {
            switch (Type)
            {
                case MediaProfileType.High:
                    return mediaProfileConfigurationsDto.HighCameraMediaProfileDto != null;
                case MediaProfileType.Medium:
                    return mediaProfileConfigurationsDto.MediumCameraMediaProfileDto != null;
                case MediaProfileType.Low:
                    return mediaProfileConfigurationsDto.LowCameraMediaProfileDto != null;
                default:
                    throw new ArgumentOutOfRangeException(nameof(Type));
            }
        }

        /// <summary>
        /// Selects the list's own equal instance rather than the requested object, or
        /// NullResolution when no entry is equal.
        /// </summary>
        private void TrySetSelectedVideoResolution(ImageResolution requestedResolution)
        {
            SelectedVideoResolution = VideoResolutions.FirstOrDefault(r => r.Equals(requestedResolution)) ?? NumericImageResolution.NullResolution;
        }

        /// <summary>
        /// Narrows formats to those the recorder supports only when every camera records there,
        /// then builds the list the same way as the encoder and resolution lists. Everything after
        /// the first await may run after PopulateVideoFormats has returned.
        /// </summary>
        private async Task FilterAvailableFormatsIfRecorderAsync(IEnumerable<VideoEncodingDto> allVideoEncodings,
            IEnumerable<MediaProfileConfigurationsDto> mediaProfileConfigurationsDtos)
        {
            var cameras = mediaProfileConfigurationsDtos
                .Select(mediaProfileConfigurationsDto => new CameraIdDto(mediaProfileConfigurationsDto.ServerId,
                    mediaProfileConfigurationsDto.CameraId)).ToList();
            var allCamerasRecordingToTelvonexRecorder =
                await cameraRecordingStorageFacade.AreAllCamerasRecordingToTelvonexRecorderAsync(cameras);

            if (allCamerasRecordingToTelvonexRecorder)
            {
                // Deferred filter that runs when the display strings are enumerated below.
                allVideoEncodings = allVideoEncodings.Where(IsSupportedByRecorder);
            }

            var videoFormats = new ConcurrentObservableCollection<string>();
            var allEncodings = allVideoEncodings.Select(x => x.ToDisplayString());
            videoFormats.AddRange(allEncodings.Distinct());
            var selectedVideoFormat = OnlyOrDefault(GetCurrentVideoFormats(mediaProfileConfigurationsDtos)) ??
                                      string.Empty;
            if (!videoFormats.Any())
                videoFormats.Add(selectedVideoFormat);

            // With several configurations an empty entry is offered. For example, cameras on H.264
            // and H.265 give an empty current format, which this entry then matches.
            if (mediaProfileConfigurationsDtos.Count() > 1)
                videoFormats.Add(string.Empty);

            // Falls back to the first offered format when the shared one was filtered out or is
            // absent.
            if (!videoFormats.Contains(selectedVideoFormat))
            {
                selectedVideoFormat = videoFormats.FirstOrDefault() ?? string.Empty;
            }

            // Awaited so that the event below fires only after the list and selection are set.
            await dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                VideoFormats = videoFormats;
                SelectedVideoFormat = selectedVideoFormat;
            });

            DefaultVideoFormatChanged?.Invoke(this, new MediaProfileEventArgs(Type));
        }

        /// <summary>
        /// These three encodings are kept when all cameras record to the recorder; the same three
        /// count as zipstream-compatible in ShowZipStreamDependingOnVideoFormat.
        /// </summary>
        private bool IsSupportedByRecorder(VideoEncodingDto videoEncodingDto)
        {
            return videoEncodingDto is VideoEncodingDto.H264 or VideoEncodingDto.H265 or
                VideoEncodingDto.Av1;
        }
    }
}
