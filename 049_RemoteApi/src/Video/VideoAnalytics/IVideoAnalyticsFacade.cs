using System;
using System.ServiceModel;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;


namespace WindowsClientApi.Video.VideoAnalytics
{
    /// <summary>
    /// Unlike the certificate contracts, this one has no Acm attribute.
    /// </summary>
    [ServiceContract]
    public interface IVideoAnalyticsFacade
    {
        /// <summary>
        /// Prepares a video analytics stream based on the given recording identified by its sequence identifier and the given
        /// time span. Note that although a time span can be provided, it is only used as a filter when selecting archive
        /// streams to include in the output video. The actual time span of the output video will be the recorded time span.
        /// <para/>
        /// The function prepares the video analytics stream by establishing a media streaming encryption connection with the calling
        /// process. The resulting information needed to connect to the prepared encryption connection is returned to the caller.
        /// </summary>
        /// <param name="serverIdDto">The remote server connection.</param>
        /// <param name="recordingSequenceId">The recording sequence identifier.</param>
        /// <param name="start">The start.</param>
        /// <param name="stop">The stop.</param>
        /// <returns>Information needed to connect to the prepared encryption connect.</returns>
        Task<PreparedVideoAnalyticsStreamDto> PrepareVideoAnalyticsStreamAsync(ServerIdDto serverIdDto, IdDto recordingSequenceId, DateTime start, DateTime stop);
    }
}
