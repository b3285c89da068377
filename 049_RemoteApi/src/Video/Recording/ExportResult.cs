namespace WindowsClientApi.Video.Recording
{
    /// <summary>
    /// The outcome of exporting one recording or snapshot.
    /// </summary>
    public enum ExportResult
    {
        Successful,
        SuccessfulAsSnapshots,
        Success,
        SuccessWithResync,
        Success360ProfileMatchException,
        Success360ProfileMismatchException,
        Failed,
        UserCanceled,
        RecordingUserCanceled,
        NonExistingCamera,
        UnknownCamera,
        UnauthorizedAccess,
        ConnectionFailed,
        CommunicationFailure,
        FailedDownload,
        EndOfStream,
        ConvertFailed,
        ResyncFailed,
        DataSourceFailure,
        CopyFailure,
        FileCreateFailure,
        FileWriteFailure,
        DirectoryNotFoundFailure,
        OutOfDiskSpace,
        RecordingOutOfDiskSpace,
        ExportToFileFailed,
        ExportToFileNotPermitted,
        ExportToFilenameMissingInFileName,
        ExportToFolderFailed,
        FilePlayerCopyingFailed,
        BuildPlaylistFailed,
        CreatePlaylistFailure,
        ZipCreationFailed,
        ZipFileCreationFailed,
        IncidentReportCreationFailed,
        IncidentReportSettingsDisabled,
        IncidentReportFailedToCreateOrAccessFolder,
        IncidentReportInvalidPathSetting,
        IncidentReportTargetDirectoryDoesNotExist,
        IncidentReportFailedToWriteXFileToLocation
    }
}
