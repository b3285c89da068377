/*
 * Lists export states: not yet exported, canceled, succeeded or failed.
 */
namespace Client.Recording.WorkspaceRecordings.Export
{
    public enum AsfExportStatus
    {
        NotYetExported,
        ExportCanceled,
        SuccessfullyExported,
        ExportFailed,
    }
}
