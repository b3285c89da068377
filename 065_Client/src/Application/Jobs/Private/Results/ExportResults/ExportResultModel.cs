/*
 * Turns one export result record into a filterable row: the camera name, the start and stop times,
 * and a message chosen from the result code. The message text comes from localized resources, and
 * the record's parameters fill the placeholders of the formatted ones, such as the folder and file
 * errors. Codes with no case, including the success codes, map to the generic unknown text.
 */
using Telvonex.UI.Mvvm;
using CA.Core.Properties;
using Client.Properties;
using System;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Application.Jobs.Private.Results.ExportResults
{
    public class ExportResultModel : Notifier, IFilterable
    {
        public ExportResultModel(ExportResultInformationDto dto)
        {
            // A missing camera name becomes an empty string, so the column and the filter never
            // see null.
            Camera = dto.CameraName ?? string.Empty;
            Message = GetMessage(dto.ExportResult, dto.Parameters);
            Start = dto.StartTime;
            Stop = dto.StopTime;
        }

        public string Message { get; }

        public string Camera { get; }

        public DateTime? Start { get; }

        public DateTime? Stop { get; }

        public object[] GetFilterableObjects()
        {
            // Start and Stop are nullable and are handed to the filter as they are, possibly null.
            return new object[] { Message, Camera, Start, Stop };
        }

        private static string GetMessage(ExportResult exportResult, params object[] parameters)
        {
            switch (exportResult)
            {
                // Several codes share one message: data source, resync and conversion failures all
                // read as a streaming error, and an invalid incident report path setting reads the
                // same as a missing target directory.
                case ExportResult.CopyFailure:
                    return Resources.ExportResult_FailedToCopyFilePlayer;
                case ExportResult.FileCreateFailure:
                    // Only the folder, directory, zip and file-write messages are formatted with
                    // the parameters; the others ignore them.
                    return Resources.ExportResult_FailedToCreateFolder.FormatUI(parameters);
                case ExportResult.DataSourceFailure:
                case ExportResult.ResyncFailed:
                case ExportResult.ConvertFailed:
                    return Resources.ExportResult_StreamingError;
                case ExportResult.CommunicationFailure:
                    return Resources.ExportResult_CommunicationError;
                case ExportResult.CreatePlaylistFailure:
                    return Resources.ExportResult_FailedToCreatePlaylist;
                case ExportResult.DirectoryNotFoundFailure:
                    return Resources.ExportResult_DirectoryNotFound.FormatUI(parameters);
                case ExportResult.ZipCreationFailed:
                    return Resources.ExportResult_FailedToCreateZipFile.FormatUI(parameters);
                case ExportResult.FileWriteFailure:
                    return Resources.ExportResult_FileWritingError.FormatUI(parameters);
                case ExportResult.UnknownCamera:
                    return Resources.JobResultDetails_UnknownCamera;
                case ExportResult.UnauthorizedAccess:
                    return Resources.ExportResult_UnauthorizedAccess;
                case ExportResult.IncidentReportCreationFailed:
                    return Resources.JobResultDetails_CreateIncidentReportFailed;
                case ExportResult.IncidentReportSettingsDisabled:
                    return Resources.JobResultDetails_ExportIncidentIsDisabled;
                case ExportResult.IncidentReportFailedToCreateOrAccessFolder:
                    return Resources.ExportResult_IncidentReportFailedToCreateOrAccessFolder;
                case ExportResult.IncidentReportInvalidPathSetting:
                case ExportResult.IncidentReportTargetDirectoryDoesNotExist:
                    return Resources.ExportResult_IncidentReportDirectoryNotFound;
                case ExportResult.IncidentReportFailedToWriteXFileToLocation:
                    return Resources.ExportResult_IncidentReportFileWritingFailed;
                // ExportResultsWindowModel drops the four success codes before it builds rows, so
                // this fallback is met only by other unlisted codes.
                default:
                    return Resources.Unknown;
            }
        }
    }
}
