using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Client.Views.Data;
using JetBrains.Annotations;

namespace Client.Common.RubicDecoder
{
    /// <summary>
    /// Service that handles all decoders.
    /// </summary>
    public interface IDecoderService
    {
        /// <summary>
        /// Gets all decoders from a set of servers.
        /// If serverIds is empty an "All decoders" will be returned.
        /// </summary>
        /// <param name="serverId">ServerIds for the servers to discover decoders from (can return nothing or all decoders)</param>
        /// <returns>List of decoders</returns>
        IEnumerable<DecoderModel> GetDecoders(IEnumerable<ServerId> serverId);

        /// <summary>
        /// Present a list of viewframes on a decoder
        /// </summary>
        /// <param name="decoderModel">Decoder model for the monitor that should present</param>
        /// <param name="viewFrames">ViewFrames with viewItems that will present</param>
        Task PresentViewFramesAsync([NotNull] DecoderModel decoderModel, IEnumerable<ViewFrame> viewFrames);

        /// <summary>
        /// Check if a viewFrame will be decodable
        /// </summary>
        /// <param name="viewFrame">ViewFrame to check</param>
        /// <returns>True if viewFrame is decodable</returns>
        bool IsViewDecodable(ViewFrame viewFrame);

        /// <summary>
        /// Gets information about whether the viewframes for the decoder monitor can be decoded.
        /// </summary>
        /// <param name="decoder">Monitor that wants to decode</param>
        /// <param name="viewFrames">List of viewFrames that should decode</param>
        /// <returns>Text reporting status</returns>
        string GetDecoderTooltip(DecoderModel decoder, IEnumerable<ViewFrame> viewFrames);

        /// <summary>
        /// Gets information about whether the viewframes for the decoder monitor can be decoded.
        /// </summary>
        /// <param name="decoder">Monitor that wants to decode</param>
        /// <param name="viewFrames">List of viewFrames that should decode</param>
        /// <returns>True if monitor should be decoded to</returns>
        bool OkToDecodeViews(DecoderModel decoder, IEnumerable<ViewFrame> viewFrames);
    }
}
