/*
 * Bindable view model for one camera media profile. It stores its values through the base class
 * Get/Set. CompareTo defines an order used by equality and by all comparison operators. Numeric
 * resolutions sort by pixel area, then by width, then by frame rate. Text resolutions sort
 * naturally, and every numeric resolution comes before every text resolution. ToString puts the
 * localized quality label in front of resolution, frame rate and encoding when a label exists.
 */
using System;
using System.Globalization;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Configuration.Cameras.MediaProfiles.Private;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.MediaProfiles;

public class MediaProfileViewModel : Notifier, IComparable
{
    public QualityLevel QualityLevel
    {
        get => Get<QualityLevel>();
        set => Set(value);
    }

    public ImageResolution? Resolution
    {
        get => Get<ImageResolution>();
        set => Set(value);
    }

    public int FrameRate
    {
        get => Get<int>();
        set => Set(value);
    }

    public string? Encoding
    {
        get => Get<string>();
        set => Set(value);
    }

    public string? Compression
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool DisplayEncoding
    {
        get => Get<bool>();
        set => Set(value);
    }

    public string? StreamParameters
    {
        get => Get<string>();
        set => Set(value);
    }

    public static bool operator ==(MediaProfileViewModel? left, MediaProfileViewModel? right) => Equals(left, right);

    public static bool operator !=(MediaProfileViewModel? left, MediaProfileViewModel? right) => !Equals(left, right);

    /// <summary>
    /// Returns false whenever either side is null; otherwise it defers to CompareTo. The &gt;
    /// operator below follows the same rule.
    /// </summary>
    public static bool operator <(MediaProfileViewModel? x, MediaProfileViewModel? y)
    {
        if (x is null)
        {
            return false;
        }

        if (y is null)
        {
            return false;
        }

        return x.CompareTo(y) < 0;
    }

    public static bool operator >(MediaProfileViewModel? x, MediaProfileViewModel? y)
    {
        if (x is null)
        {
            return false;
        }

        if (y is null)
        {
            return false;
        }

        return x.CompareTo(y) > 0;
    }

    /// <summary>
    /// True when left is null. Otherwise CompareTo decides; a null right makes CompareTo return 1,
    /// so the result is false.
    /// </summary>
    public static bool operator <=(MediaProfileViewModel? left, MediaProfileViewModel? right) =>
        left is null || left.CompareTo(right) <= 0;

    /// <summary>
    /// With a null left the lifted comparison is false, so the result is true only when right is
    /// also null.
    /// </summary>
    public static bool operator >=(MediaProfileViewModel? left, MediaProfileViewModel? right) =>
        left?.CompareTo(right) >= 0 || right is null;

    public override bool Equals(object? obj)
    {
        return Equals(obj as MediaProfileViewModel);
    }

    /// <summary>
    /// Two profiles are equal when CompareTo returns 0. That ignores quality level, encoding,
    /// compression and stream parameters.
    /// </summary>
    public bool Equals(MediaProfileViewModel? other)
    {
        if (other is null)
        {
            return false;
        }

        return CompareTo(other) == 0;
    }

    /// <summary>
    /// Hashes the resolution when it is set; otherwise hashes the frame-rate label.
    /// </summary>
    public override int GetHashCode()
    {
        return this.Resolution?.GetHashCode() ??
               Converter.ToFrameRateText(this.FrameRate).GetHashCode(StringComparison.Ordinal);
    }

    /// <summary>
    /// Profiles with no quality label (an unmapped level) use the plain three-part form. Otherwise
    /// the result is the label followed by the three parts in parentheses.
    /// </summary>
    public override string ToString()
    {
        if (string.IsNullOrEmpty(MediaProfileViewModel.ToQualitylevel(QualityLevel)))
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0} {1} {2}",
                this.Resolution?.ResolutionText,
                Converter.ToFrameRateText(this.FrameRate),
                this.Encoding);
        }

        return string.Format(
            CultureInfo.InvariantCulture,
            "{0} ({1}, {2}, {3})",
            MediaProfileViewModel.ToQualitylevel(QualityLevel),
            this.Resolution?.ResolutionText,
            Converter.ToFrameRateText(this.FrameRate),
            this.Encoding);
    }

    /// <summary>
    /// Any object that is not a profile, null included, compares as smaller, so this profile sorts
    /// after it.
    /// </summary>
    public int CompareTo(object? obj)
    {
        if (obj is not MediaProfileViewModel other)
        {
            return 1;
        }

        // Two null resolutions are equal and skip the frame-rate check. A null resolution on this
        // side alone sorts first.
        if (other.Resolution is null && this.Resolution is null)
        {
            return 0;
        }

        if (this.Resolution is null)
        {
            return -1;
        }

        // Compares pixel area first. 1920x1080 (2073600) sorts after 1280x720 (921600). With equal
        // areas, such as 1920x810 against 1440x1080 (1555200 each), the wider one sorts after, and
        // only then does frame rate decide.
        if (Resolution
            is Private.NumericImageResolution thisNumericImageResolution
            && other.Resolution is Private.NumericImageResolution otherTextImageResolution)
        {
            int otherResolution = otherTextImageResolution.Height * otherTextImageResolution.Width;
            int thisResolution = thisNumericImageResolution.Height * thisNumericImageResolution.Width;

            if (otherResolution < thisResolution)
            {
                return 1;
            }

            if (otherResolution > thisResolution)
            {
                return -1;
            }

            if (otherTextImageResolution.Width < thisNumericImageResolution.Width)
            {
                return 1;
            }

            if (otherTextImageResolution.Width > thisNumericImageResolution.Width)
            {
                return -1;
            }

            return CompareFrameRate(other);
        }

        // Numeric resolutions always come before text resolutions.
        if (Resolution is Private.NumericImageResolution && other.Resolution is Private.TextImageResolution)
        {
            return -1;
        }

        if (Resolution is Private.TextImageResolution && other.Resolution is Private.NumericImageResolution)
        {
            return 1;
        }

        // StrCmpLogicalW orders digit runs by value, so "2MP" comes before "10MP". Its arguments
        // are passed as other, then this.
        if (Resolution is Private.TextImageResolution thisTextImageResolution
            && other.Resolution is Private.TextImageResolution otherTextImageResolution2)
        {
            // natural sorting
            // if the strings are equal, the frame rates are compared.
            // if the strings are not equal, use the result from comparison.
            var cmp = NativeMethods.StrCmpLogicalW(
                otherTextImageResolution2.ToString(),
                thisTextImageResolution.ToString());

            return cmp == 0 ? CompareFrameRate(other) : cmp;
        }

        // Reached when this side has a resolution that none of the checks above covered. A null
        // resolution on the other side sorts after this one; otherwise frame rate decides.
        return other.Resolution is null ? 1 : CompareFrameRate(other);
    }

    /// <summary>
    /// Returns -1, 0 or 1 from the integer frame rates, for example 15 against 30 gives -1.
    /// </summary>
    private int CompareFrameRate(MediaProfileViewModel other)
    {
        if (FrameRate < other.FrameRate)
        {
            return -1;
        }

        if (FrameRate > other.FrameRate)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Levels without a mapped resource yield null, which makes ToString drop the label.
    /// </summary>
    private static string? ToQualitylevel(QualityLevel qualitylevel)
    {
        return qualitylevel switch
        {
            QualityLevel.High => Client.Properties.Resources.MediaProfile_High,
            QualityLevel.Medium => Client.Properties.Resources.MediaProfile_Medium,
            QualityLevel.Low => Client.Properties.Resources.MediaProfile_Low,
            _ => null
        };
    }
}
