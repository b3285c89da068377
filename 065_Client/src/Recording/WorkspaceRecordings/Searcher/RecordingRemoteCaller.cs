/*
 * Sends recording requests to a server through the injected remote caller. A search builds a DTO
 * from the criteria and sends it. Results come back in parts through the partial result object,
 * and the returned task completes when the remote call does. A lookup fetches recordings by id.
 */
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.RemoteAsync;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;
using WindowsClientApi.Common.RemoteAsync;
using WindowsClientApi.Video.Recording;
using System.Collections.Generic;
using System.Linq;
using Client.Recording.WorkspaceRecordings.Searcher.Private;
using System.Threading.Tasks;
using System.Threading;

namespace Client.Recording.WorkspaceRecordings.Searcher
{
    class RecordingRemoteCaller : IRecordingRemoteCaller
    {
        private readonly IRemoteCaller<IRecordingFacade> remoteCaller;

        public RecordingRemoteCaller(IRemoteCaller<IRecordingFacade> remoteCaller)
        {
            this.remoteCaller = remoteCaller;
        }
        
        public async Task SearchRecordingsAsync(RecordingSearchCriteria recordingSearchCriteria, IRemotePartialResult<RecordingSearchResultDto> recordingPartialResult, CancellationToken cancellationToken)
        {
            Log.Info("Starting remote search");
            // Duplicate camera ids are removed with Distinct; ServerId is converted to a Guid by
            // an explicit cast, and the same criteria ServerId also picks the target server.
            var searchCriteria = new RecordingSearchCriteriaDto(recordingSearchCriteria.StartDateTimeUtc,
                                                   recordingSearchCriteria.EndDateTimeUtc,
                                                   recordingSearchCriteria.CameraIds.Distinct(),
                                                   (System.Guid)recordingSearchCriteria.ServerId);


            // The cancellation token is given to the facade search and to CallAsync.
            await remoteCaller.CallAsync((facade) => facade.SearchRecordingsAsync(searchCriteria, recordingPartialResult, cancellationToken), cancellationToken).OnServer(recordingSearchCriteria.ServerId);
        }

        /// <summary>
        /// ToList runs inside the lambda, so the ids are enumerated when the call is made.
        /// </summary>
        public async Task<IEnumerable<RecordingDto>> GetRecordingsAsync(ServerId serverId, IEnumerable<int> recordingIds) 
            => await remoteCaller.CallAsync((facade => facade.GetRecordings(recordingIds.ToList()))).OnServer(serverId);
    }
}
