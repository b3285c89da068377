namespace Client.Recording.WorkspaceRecordings.Searcher.Private
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Recording;

    /// <summary>
    /// Interface for RecordingRemoteCaller
    /// </summary>
    public interface IRecordingRemoteCaller
    {
        /// <summary>
        /// Seeks recordings on the server.
        /// </summary>
        /// <param name="recordingSearchCriteria">Search criteria</param>
        /// <param name="recordingPartialResult">Result with all the recordings data. Received in chunks.</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>An awaitable task</returns>
        Task SearchRecordingsAsync(RecordingSearchCriteria recordingSearchCriteria, IRemotePartialResult<RecordingSearchResultDto> recordingPartialResult, CancellationToken cancellationToken);

        /// <summary>
        /// Gets recordings on the server
        /// </summary>
        /// <param name="serverId">Server id</param>
        /// <param name="recordingIds">Recording ids</param>
        /// <returns>Recordings as awaitable task</returns>
        Task<IEnumerable<RecordingDto>> GetRecordingsAsync(ServerId serverId, IEnumerable<int> recordingIds);
    }
}
