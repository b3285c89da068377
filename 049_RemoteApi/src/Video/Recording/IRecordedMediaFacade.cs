namespace WindowsClientApi.Video.Recording
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using WindowsClientApi.Common;

    /// <summary>
    /// The recorded media (recordings per quality and track) of cameras in a time range.
    /// </summary>
    [ServiceContract]
    public interface IRecordedMediaFacade
    {
        /// <summary>
        /// includeHidden: also the media not shown on the timeline.
        /// </summary>
        Task<IReadOnlyList<RecordedMediaDto>> GetRecordedMediaAsync(IReadOnlyList<IdDto> cameraIds, DateTime start, DateTime end, DateTime requestTime, bool includeHidden, CancellationToken ct);
    }
}
