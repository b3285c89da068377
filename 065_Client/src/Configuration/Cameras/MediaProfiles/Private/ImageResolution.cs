/*
 * Base for resolution labels; the detailed text falls back to the plain text unless overridden.
 */
namespace Client.Configuration.Cameras.MediaProfiles.Private
{
    public abstract class ImageResolution
    {
        public abstract string ResolutionText { get; }

        public virtual string DetailedResolutionText => ResolutionText;
    }
}
