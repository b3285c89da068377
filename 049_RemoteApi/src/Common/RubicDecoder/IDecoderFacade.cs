namespace WindowsClientApi.Common.RubicDecoder
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Service Contract to perform decoder actions
    /// </summary>
    [ServiceContract]
    public interface IDecoderFacade
    {
        /// <summary>
        /// Present a selected camera on the decoder.
        /// </summary>
        /// <param name="decoderId"><see cref="IdDto"/></param>
        /// <param name="cameraId">Camera Id</param>
        Task<DecoderResponseDto> PresentCameraAsync(IdDto decoderId, int cameraId);

        /// <summary>
        /// Present a selected grid from a spiltview on the decoder.
        /// </summary>
        /// <param name="decoderId"><see cref="IdDto"/></param>
        /// <param name="gridId">Grid Id</param>
        Task<DecoderResponseDto> PresentSplitViewAsync(IdDto decoderId, int gridId);

        /// <summary>
        /// Present a selected sequence on the decoder.
        /// </summary>
        /// <param name="decoderId"><see cref="IdDto"/></param>
        /// <param name="sequenceId">Sequence Id</param>
        Task<DecoderResponseDto> PresentSequenceAsync(IdDto decoderId, int sequenceId);

        /// <summary>
        /// Present a sequence, named with its stream qualities, on the decoder.
        /// </summary>
        Task<DecoderResponseDto> PresentSequenceAsync(IdDto decoderId, DecodableViewIdDto sequence, CancellationToken ct);

        /// <summary>
        /// Present views and cameras (one per decoder pane) on the decoder.
        /// </summary>
        Task<DecoderResponseDto> PresentViewsAsync(IdDto decoderId, IReadOnlyList<DecodableViewIdDto> views);

        Task<DecoderResponseDto> PresentViewsAsync(IdDto decoderId, IReadOnlyList<DecodableViewIdDto> views, CancellationToken ct);

        /// <summary>
        /// Whether the user may use each decoder of the server.
        /// </summary>
        Task<IReadOnlyList<WindowsClientApi.Common.Decoder.DecoderPermissionDto>> GetDecoderPermissionsAsync(WindowsClientApi.Common.ServerManagement.ServerIdDto serverId, CancellationToken ct);
    }
}
