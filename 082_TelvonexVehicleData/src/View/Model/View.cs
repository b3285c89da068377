/*
 * Immutable description of one view, identified by id and type.
 */
namespace Telvonex.Vehicle.Data.View.Model;

public class View
{
    public View(string viewId, string viewType, VideoSourceParameters? videoSourceParameters)
    {
        this.ViewId = viewId;
        this.ViewType = viewType;
        // Null becomes an instance with empty strings, so the property is never null.
        this.VideoSourceParameters = videoSourceParameters ?? new(string.Empty, string.Empty);
    }

    public string ViewId { get; }
    public string ViewType { get; }
    public VideoSourceParameters VideoSourceParameters { get; }
}
