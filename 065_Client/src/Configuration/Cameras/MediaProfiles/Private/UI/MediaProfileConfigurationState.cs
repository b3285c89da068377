/*
 * Holds a snapshot of a camera's media profile settings: three video profile view models,
 * analytics and RTSP client flags, microphone and speaker choices, microphone usage, buffer and
 * overlay options, and audio manager target ids. All properties except ShowAutotrackingObjects are
 * read-only. With produces a copy that changes only the microphone source, speaker source or
 * microphone usage and keeps every other value.
 */
using System.Collections.Generic;
using Telvonex.Core;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI;

internal class MediaProfileConfigurationState
{
    public MediaProfileConfigurationState(
        bool? includeVideoAnalytics,
        bool? useFfmpegRtspClient,
        MediaProfileControlViewModel highProfile,
        MediaProfileControlViewModel mediumProfile,
        MediaProfileControlViewModel lowProfile,
        AudioSourceViewModel microphoneSource,
        AudioSourceViewModel speakerSource,
        MicrophoneUsageType microphoneUsage,
        int? bufferDuration,
        bool? showAutotrackingZones,
        bool? showAutotrackingObjects,
        bool? isRemovableOverlaysEnabled,
        IReadOnlyList<int>? aamTargetIds = null)
    {
        IncludeVideoAnalytics = includeVideoAnalytics;
        UseFfmpegRtspClient = useFfmpegRtspClient;
        High = highProfile;
        Medium = mediumProfile;
        Low = lowProfile;
        MicrophoneSource = microphoneSource;
        SpeakerSource = speakerSource;
        MicrophoneUsage = microphoneUsage;
        BufferDuration = bufferDuration;
        ShowAutotrackingZones = showAutotrackingZones;
        ShowAutotrackingObjects = showAutotrackingObjects;
        IsRemovableOverlaysEnabled = isRemovableOverlaysEnabled;
        AamTargetIds = aamTargetIds;
    }

    // Video profile configuration
    public MediaProfileControlViewModel High { get; }

    public MediaProfileControlViewModel Medium { get; }

    public MediaProfileControlViewModel Low { get; }

    public bool? IncludeVideoAnalytics { get; }

    public bool? UseFfmpegRtspClient { get; }

    // Audio settings
    public AudioSourceViewModel MicrophoneSource { get; }

    public AudioSourceViewModel SpeakerSource { get; }
    
    public MicrophoneUsageType MicrophoneUsage { get; }

    public int? BufferDuration { get; }

    public bool? ShowAutotrackingZones { get; }

    /// <summary>
    /// This is the only settable property; changing it mutates this instance, and copies made later
    /// by With take its current value.
    /// </summary>
    public bool? ShowAutotrackingObjects { get; set; }

    public bool? IsRemovableOverlaysEnabled { get; }

    /// <summary>
    /// Null when not supplied, and With carries a null list over unchanged.
    /// </summary>
    public IReadOnlyList<int>? AamTargetIds { get; }

    /// <summary>
    /// For each argument, Or picks the supplied value or falls back to the current one. For
    /// example, passing only speakerSource gives a copy with the new speaker and the old microphone
    /// source and usage.
    /// </summary>
    public MediaProfileConfigurationState With(
        Telvonex.Core.With<AudioSourceViewModel> microphoneSource = default,
        Telvonex.Core.With<AudioSourceViewModel> speakerSource = default,
        Telvonex.Core.With<MicrophoneUsageType> microphoneUsageType = default)
    {
        // The profile view models are passed along rather than recreated, so the copy refers to
        // the same profile objects.
        return new MediaProfileConfigurationState(
            IncludeVideoAnalytics,
            UseFfmpegRtspClient,
            High,
            Medium,
            Low,
            microphoneSource.Or(MicrophoneSource),
            speakerSource.Or(SpeakerSource),
            microphoneUsageType.Or(MicrophoneUsage),
            BufferDuration,
            ShowAutotrackingZones,
            ShowAutotrackingObjects,
            IsRemovableOverlaysEnabled,
            AamTargetIds);
    }
}
