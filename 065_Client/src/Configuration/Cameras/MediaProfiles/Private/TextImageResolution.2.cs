/*
 * Wraps a text-named image resolution enum value as an ImageResolution. It maps each known member
 * to a fixed label for display, and compares and hashes instances by the enum value alone.
 */
using WindowsClientApi.Streaming.MediaStreaming;
using TextImageResolutionTypeDto = WindowsClientApi.Streaming.MediaStreaming.TextImageResolution;

namespace Client.Configuration.Cameras.MediaProfiles.Private;

public class TextImageResolution : ImageResolution
{
    private const string QCifText = "QCIF";
    private const string CifText = "CIF";
    private const string TwoCifText = "2CIF";
    private const string TwoCifExpText = "2CIFEXP";
    private const string FourCifText = "4CIF";
    private const string D1Text = "D1";

    public TextImageResolution(TextImageResolutionTypeDto value)
    {
        Value = value;
    }

    public TextImageResolutionTypeDto Value { get; }

    /// <summary>
    /// Any enum value outside the six listed members yields an empty string rather than throwing,
    /// so ToString also returns empty for it.
    /// </summary>
    public override string ResolutionText => Value switch
    {
        TextImageResolutionTypeDto.QCif => QCifText,
        TextImageResolutionTypeDto.Cif => CifText,
        TextImageResolutionTypeDto.TwoCif => TwoCifText,
        TextImageResolutionTypeDto.TwoCifExp => TwoCifExpText,
        TextImageResolutionTypeDto.FourCif => FourCifText,
        TextImageResolutionTypeDto.D1 => D1Text,
        _ => string.Empty
    };

    public override string ToString() => ResolutionText;

    public override bool Equals(object? obj) => obj is TextImageResolution other && Equals(other);

    /// <summary>
    /// The enum's integer value serves as the hash, which agrees with Equals comparing only Value.
    /// </summary>
    public override int GetHashCode() => (int)Value;

    protected bool Equals(TextImageResolution other)
    {
        return Value == other.Value;
    }
}
