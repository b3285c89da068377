/*
 * Resolution known only as text. The text must not be null, and both its display text and ToString
 * return it unchanged.
 */
namespace Client.Configuration.Cameras.MediaProfiles.Private;

using System;

public class TextImageResolution : ImageResolution
{
    public TextImageResolution(string value)
    {
        Value = value ?? throw new ArgumentNullException(nameof(value));
    }

    public string Value { get; }

    public override string ResolutionText => Value;

    public override string ToString() => Value;
}
