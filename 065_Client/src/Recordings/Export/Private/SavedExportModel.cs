using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Recordings.Export.Private;

/// <summary>
/// Holds a saved export: reference id, category, description and the list of request DTOs.
/// </summary>
public class SavedExportModel
{
    public SavedExportModel()
    {
        // Starts as an empty list so a new instance exposes no null; the setter can still replace
        // it.
        Requests = new List<ExportRequestDto>();
    }

    public string ReferenceId { get; set; }

    public string Category { get; set; }

    public string Description { get; set; }

    public IReadOnlyList<ExportRequestDto> Requests { get; set; }
}
