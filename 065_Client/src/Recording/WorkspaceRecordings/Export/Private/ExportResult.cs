namespace Client.Recording.WorkspaceRecordings.Export.Private
{
    /// <summary>
    /// Outcome of writing an export.
    /// </summary>
    public enum ExportResult
    {
        /// <summary>
        /// Success is the default value (0).
        /// </summary>
        Success,
        ErrorRetrievingStream,
        ErrorWritingToFile,
        /// <summary>
        /// The export dialog's name for Success.
        /// </summary>
        OK = Success
    }
}
