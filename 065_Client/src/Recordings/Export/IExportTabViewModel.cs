/*
 * Declares the export tab view model. It holds a concurrent collection of export requests, text
 * for reference, description and category, and an incident report mode flag. Requests can be
 * loaded from DTOs, added from models or parameters, removed, or cleared.
 */
using System.Threading;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using System;
using System.Collections.Generic;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using Client.Recordings.Data;
using Client.Application.Help;
using Client.Tabs;

namespace Client.Recordings.Export
{
    public interface IExportTabViewModel : ITabViewModel, IHelpTopic
    {
        IConcurrentObservableCollection<ExportRequestModel> Requests { get; }

        string ReferenceId { get; set; }

        string Description { get; set; }

        string Category { get; set; }

        bool IsIncidentReportMode { get; set; }

        void LoadExportRequests(IEnumerable<ExportRequestDto> request, CancellationToken ct);

        void AddExportRequests(IEnumerable<ExportRequestModel> requests, CancellationToken ct);

        void AddExportRequests(IEnumerable<ExportRequestParameters> requests, CancellationToken ct);

        /// <summary>
        /// One overload removes at a single optional position and takes an exactness flag. The
        /// other removes over an optional start and end.
        /// </summary>
        void Remove(IEnumerable<ExportRequestModel> requests, DateTime? pos, bool forceExactPosition, CancellationToken ct);

        void Remove(IEnumerable<ExportRequestModel> requests, DateTime? start, DateTime? end, CancellationToken ct);

        /// <summary>
        /// Clear is the only method here that takes no cancellation token.
        /// </summary>
        void Clear();
    }
}
