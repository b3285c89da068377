/*
 * Resolution given as width and height. Any non-positive dimension makes both text forms empty,
 * which is how NullResolution (-1 by -1) shows up. The detailed text appends an aspect ratio
 * computed by AspectRatio. Equality and hashing use both dimensions, so equal objects hash alike.
 */
using System;
using System.Globalization;
using Telvonex.MediaStreaming;

namespace Client.Configuration.Cameras.MediaProfiles.Private;

public class NumericImageResolution : ImageResolution
{
    public static readonly ImageResolution NullResolution = new NumericImageResolution(-1, -1);

    public NumericImageResolution(int width, int height)
    {
        Width = width;
        Height = height;
    }

    public int Width { get; }

    public int Height { get; }

    public override string ResolutionText => Width <= 0 || Height <= 0
        ? string.Empty
        : string.Format(CultureInfo.InvariantCulture, "{0}x{1}", Width, Height);

    public override string DetailedResolutionText
    {
        get
        {
            if (Width <= 0 || Height <= 0)
            {
                return string.Empty;
            }

            // The uint casts are reached only after both dimensions are checked to be positive.
            var aspectRatio = new AspectRatio((uint)Width, (uint)Height).Abbreviate();
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0} ({1})",
                ResolutionText,
                aspectRatio);
        }
    }

    public override string ToString() => this.ResolutionText;

    public override int GetHashCode() => HashCode.Combine(this.Width, this.Height);

    public override bool Equals(object obj)
    {
        return obj is NumericImageResolution numericImageResolution && Equals(numericImageResolution);
    }

    protected bool Equals(NumericImageResolution other)
    {
        return Width == other.Width && Height == other.Height;
    }
}
