namespace WindowsClientApi.Common.RubicDecoder
{
    using System.ServiceModel;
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
    }
}
