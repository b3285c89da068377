/*
 * Base type for a resolution shown as text; the detailed text defaults to that same text.
 */
namespace Client.Configuration.Cameras.MediaProfiles;

public abstract class ImageResolution
{
    public abstract string ResolutionText { get; }

    public virtual string DetailedResolutionText => ResolutionText;
}
