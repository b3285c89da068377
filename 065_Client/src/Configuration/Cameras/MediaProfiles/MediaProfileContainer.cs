/*
 * Holds the high, medium and low media profiles of one camera, together with a one-line display
 * string for each. Each profile setter recomputes its formatted companion before storing the
 * profile, so the formatted values always match. Because the constructor goes through these
 * setters, all three strings are filled at creation.
 */
using System.Globalization;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Cameras.MediaProfiles;

public class MediaProfileContainer : Notifier
{
    public MediaProfileContainer(MediaProfileViewModel? high, MediaProfileViewModel? medium, MediaProfileViewModel? low)
    {
        High = high;
        Medium = medium;
        Low = low;
    }

    public MediaProfileViewModel? High
    {
        get => Get<MediaProfileViewModel>();
        set
        {
            // The formatted value is set first, so its change is stored before the profile itself
            // is.
            HighFormatted = FormatMediaProfile(value);
            Set(value);
        }
    }

    public MediaProfileViewModel? Medium
    {
        get => Get<MediaProfileViewModel>();
        set
        {
            MediumFormatted = FormatMediaProfile(value);
            Set(value);
        }
    }

    public MediaProfileViewModel? Low
    {
        get => Get<MediaProfileViewModel>();
        set
        {
            LowFormatted = FormatMediaProfile(value);
            Set(value);
        }
    }

    public string? HighFormatted
    {
        get => Get<string>();
        set => Set(value);
    }

    public string? MediumFormatted
    {
        get => Get<string>();
        set => Set(value);
    }

    public string? LowFormatted
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// A null profile gives an empty string, and a missing resolution shows the literal N\A. For
    /// example, 1920x1080 at 30 fps gives "1920x1080 30 fps" followed by the encoding text. A frame
    /// rate of 0 leaves an empty middle part.
    /// </summary>
    private static string FormatMediaProfile(MediaProfileViewModel? profile)
    {
        if (profile is null)
        {
            return string.Empty;
        }

        string resolutionText = profile.Resolution?.ResolutionText ?? @"N\A";
        string frameRateText = Converter.ToFrameRateText(profile.FrameRate);
        string encodingText = profile.Encoding ?? string.Empty;

        return string.Format(CultureInfo.CurrentCulture, "{0} {1} {2}", resolutionText, frameRateText, encodingText);
    }
}
