/*
 * Turns job data transfer objects into the display values the task views bind to: localized status
 * and export messages, a progress bar visibility, an owner label, and an overall result.
 * GetMainResult and ToJobStatusDto both reduce a list of child results to one outcome but rank the
 * cases differently. ToJobStatusDto corrects the server's status only after the job has ended;
 * while it runs, the server value is passed through. Most lookups throw through
 * Asserter.FailException on values they do not handle, while GetExportMessage returns an empty
 * string for them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CA.Core.Properties;
using Client.Common.UI.Converters;
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.Common.LongRunning;

namespace Client.Application.Tasks.Private.Converters
{
    using ResourcesExtension = CA.Core.Properties.ResourcesExtension;
    public static class Converter
    {
        #region INTERNAL STATIC METHODS

        /// <summary>
        /// Builds one line for a group of child results sharing the same detailed export outcome.
        /// Messages that count items are formatted with the group's size, so a group of 3
        /// ExportSuccess results yields the success text formatted with 3.
        /// </summary>
        internal static string GetExportMessage(IGrouping<DetailedChildJobResult, ChildJobResultDto> group)
        {
            switch (group.Key)
            {
                case DetailedChildJobResult.ExportSuccess:
                    return ResourcesExtension.FormatUI(Resources.JobResultDetails_ExportSuccess, group.Count());
                // This case and the next five return fixed texts that ignore how many results the
                // group holds.
                case DetailedChildJobResult.ExportFilePlayerFailed:
                    return Resources.JobResultDetails_ExportFilePlayerFailed;
                case DetailedChildJobResult.ExportPlaylistFailed:
                    return Resources.JobResultDetails_ExportPlaylistFailed;
                case DetailedChildJobResult.CreateIncidentReportFailed:
                    return Resources.JobResultDetails_CreateIncidentReportFailed;
                case DetailedChildJobResult.ExportCreateAccessFolderFailed:
                    return Resources.JobResultDetails_ExportCreateAccessFolderFailed;
                case DetailedChildJobResult.ExportCreateZipFailed:
                    return Resources.JobResultDetails_ExportCreateZipFailed;
                case DetailedChildJobResult.ExportIncidentDisabled:
                    return Resources.JobResultDetails_ExportIncidentIsDisabled;
                case DetailedChildJobResult.ExportWriteToFileFailed:
                    return ResourcesExtension.FormatUI(Resources.JobResultDetails_ExportWriteToFileFailed, group.Count());
                case DetailedChildJobResult.ExportMediaStreamingFailed:
                    return ResourcesExtension.FormatUI(Resources.JobResultDetails_ExportMediaStreamingFailed, group.Count());
                case DetailedChildJobResult.ExportEndOfMediaStreamingFailed:
                    return ResourcesExtension.FormatUI(Resources.JobResultDetails_ExportEndOfMediaStreamingFailed, group.Count());
                case DetailedChildJobResult.ExportCommunicationFailed:
                    return ResourcesExtension.FormatUI(Resources.JobResultDetails_ExportCommunicationFailed, group.Count());
                case DetailedChildJobResult.ExportUnknownError:
                    return ResourcesExtension.FormatUI(Resources.JobResultDetails_ExportUnknownError, group.Count());
                case DetailedChildJobResult.ExportDirectoryNotFound:
                    return ResourcesExtension.FormatUI(Resources.JobResultDetails_ExportDirectoryNotFound, group.Count());
                case DetailedChildJobResult.ExportIncidentReportSuccess:
                    return ResourcesExtension.FormatUI(Resources.JobResultDetails_ExportIncidentReportSuccess, group.Count());
                case DetailedChildJobResult.ExportIncidentReportDirectoryNotFound:
                    return ResourcesExtension.FormatUI(Resources.JobResultDetails_ExportIncidentReportDirectoryNotFound, group.Count());
                case DetailedChildJobResult.ExportIncidentReportIOException:
                    return ResourcesExtension.FormatUI(Resources.JobResultDetails_ExportIncidentReportIOException, group.Count());
                case DetailedChildJobResult.ExportIncidentReportUnauthorizedAccess:
                    return ResourcesExtension.FormatUI(Resources.JobResultDetails_ExportIncidentReportUnauthorizedAccess, group.Count());
                case DetailedChildJobResult.ExportIncidentReportUnknownError:
                    return ResourcesExtension.FormatUI(Resources.JobResultDetails_ExportIncidentReportUnknownError, group.Count());
                case DetailedChildJobResult.ExportRecordingCanceled:
                    return ResourcesExtension.FormatUI(Resources.JobResultDetails_ExportRecordingCanceled, group.Count());
                case DetailedChildJobResult.ExportSnapshotCanceled:
                    return ResourcesExtension.FormatUI(Resources.JobResultDetails_ExportSnapshotCanceled, group.Count());

                // Detailed results that are not export outcomes give an empty string, so callers
                // get no text instead of an exception.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Each job status is mapped to its localized text; a status without a case throws.
        /// </summary>
        internal static string GetStatusText(JobStatusDto status)
        {            
            switch (status)
            {
                case JobStatusDto.Scheduled:
                    return Resources.StatusToDescriptiveTextConverter_Waiting;

                // Imported shares the Running text, matching GetStatusVisibility, which also
                // treats both as active.
                case JobStatusDto.Running:
                case JobStatusDto.Imported:                    
                    return Resources.StatusToDescriptiveTextConverter_Running;
                
                case JobStatusDto.Canceling:
                    return Resources.StatusToDescriptiveTextConverter_Canceling;
                
                case JobStatusDto.Canceled:
                    return Resources.StatusToDescriptiveTextConverter_Canceled;

                case JobStatusDto.Finished:
                    return Resources.StatusToDescriptiveTextConverter_Finished;

                case JobStatusDto.FinishedWithError:
                    return Resources.StatusToDescriptiveTextConverter_FinishedWithError;

                case JobStatusDto.NoContactWithServer:
                    return Resources.StatusToDescriptiveTextConverter_NoContactWithServer; 
                
                case JobStatusDto.FinishedDuringReconnect:
                    return Resources.StatusToDescriptiveTextConverter_FinishedDuringReconnect;

                default:
                    throw Asserter.FailException("Unexpected job status: " + status);
            }
        }

        /// <summary>
        /// Reuses the job status texts for a single child result, so a successful child reads the
        /// same as a finished job.
        /// </summary>
        internal static string GetStatusText(SimpleChildJobResult result)
        {
            switch (result)
            {
                case SimpleChildJobResult.Success:
                    return Resources.StatusToDescriptiveTextConverter_Finished;

                case SimpleChildJobResult.Error:
                    return Resources.StatusToDescriptiveTextConverter_FinishedWithError;

                case SimpleChildJobResult.Canceled:
                    return Resources.StatusToDescriptiveTextConverter_Canceled;

                default:
                    throw Asserter.FailException("Unknown result code: " + result);
            }
        }

        /// <summary>
        /// Visible only for Running or Imported. Hidden, unlike Collapsed, keeps the bar's layout
        /// space, so rows do not shift when a job ends.
        /// </summary>
        internal static Visibility GetStatusVisibility(JobStatusDto status)
        {
            if (status == JobStatusDto.Running || status == JobStatusDto.Imported)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Hidden;
            }
        }

        internal static string GetUserAndDomainText(JobOwnerDto owner)
        {
            if (!string.IsNullOrEmpty(owner.Domain))
            {
                return Path.Combine(owner.Domain, owner.Name);
            }

            return owner.Name;
        }

        /// <summary>
        /// The order of the checks decides the result. An empty sequence counts as AllSuccessful
        /// because All is true when there are no items.
        /// </summary>
        internal static TaskMainResult GetMainResult(IEnumerable<ChildJobResultDto> results)
        {
            if (results.All(item => item.Status == SimpleChildJobResult.Success))
            {
                return TaskMainResult.AllSuccessful;
            }

            if (results.All(item => item.Status == SimpleChildJobResult.Error))
            {
                return TaskMainResult.AllFailed;
            }

            // Reached only when the results are neither all successes nor all errors. So one error
            // among successes or cancellations gives SomeSuccessful, for example [Error,
            // Canceled].
            if (results.Any(item => item.Status == SimpleChildJobResult.Error))
            {
                return TaskMainResult.SomeSuccessful;
            }

            // No errors and not all successes means at least one cancellation, e.g. [Success,
            // Canceled].
            return TaskMainResult.Canceled;
        }

        /// <summary>
        /// The task must not be null. The server's status is replaced only when the job has ended
        /// and carries a root result with children.
        /// </summary>
        internal static JobStatusDto ToJobStatusDto(ServerJobDto task)
        {
            Parameter.RequiresNotNull(task);

            // The cast gives null when Result is some other result type, and HasChildResults then
            // rejects it.
            var rootJobResultDto = task.Result as RootJobResultDto;

            if (HasChildResults(rootJobResultDto) && IsEndStatus(task))
            {
                // Unlike GetMainResult, any error here gives FinishedWithError, even when every
                // other child succeeded. For example, a server status of Finished with one child
                // in Error becomes FinishedWithError.
                if (rootJobResultDto.ChildJobResults.All(res => res.Status == SimpleChildJobResult.Success))
                {
                    return JobStatusDto.Finished;
                }

                if (rootJobResultDto.ChildJobResults.Any(res => res.Status == SimpleChildJobResult.Error))
                {
                    return JobStatusDto.FinishedWithError;
                }

                // Children with no errors that are not all successes include a cancellation, so
                // the job is shown as Canceled.
                return JobStatusDto.Canceled;
            }

            // Running, scheduled and reconnect-related statuses, and ended jobs without child
            // results, keep the server's value.
            return task.Status;
        }

        #endregion

        #region PRIVATE STATIC METHODS

        /// <summary>
        /// Null results, a null child list and an empty list are all treated alike as having no
        /// children.
        /// </summary>
        static bool HasChildResults(RootJobResultDto rootJobResultDto)
        {
            return rootJobResultDto != null && rootJobResultDto.ChildJobResults != null && rootJobResultDto.ChildJobResults.Count > 0;
        }

        /// <summary>
        /// NoContactWithServer and FinishedDuringReconnect are not treated as end states, so
        /// ToJobStatusDto leaves them unchanged.
        /// </summary>
        static bool IsEndStatus(ServerJobDto task)
        {
            return task.Status == JobStatusDto.Finished || task.Status == JobStatusDto.FinishedWithError || task.Status == JobStatusDto.Canceled;
        }

        #endregion
    }
}
