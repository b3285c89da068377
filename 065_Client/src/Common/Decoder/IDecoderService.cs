/*
 * Describes decoder operations: listing decoders for a set of servers, narrowing them by user
 * access, checking that view frames are decodable and allowed, building a tooltip, and presenting
 * frames on a decoder asynchronously with cancellation.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Diagnostics;
using Telvonex.UI.Mvvm;
using Client.Properties;
using Client.Views.Data;
using CA.Core;
using WindowsClientApi;
using WindowsClientApi.Common;

namespace Client.Common.Decoder
{
    public interface IDecoderService
    {
        IEnumerable<DecoderModel> GetDecoders(IEnumerable<ServerId> serverId);

        Task PresentViewFramesAsync(IViewModelBase viewModel, DecoderModel decoderModel,
            IEnumerable<ViewFrame> viewFrames, CancellationToken ct);

        bool IsViewDecodable(ViewFrame viewFrame, CancellationToken ct);

        string GetDecoderTooltip(DecoderModel decoder, IEnumerable<ViewFrame> viewFrames);

        bool OkToDecodeViews(DecoderModel decoder, IEnumerable<ViewFrame> viewFrames);

        /// <summary>
        /// Returns a list, so the caller gets a materialized result rather than a lazy sequence.
        /// </summary>
        IList<DecoderModel> FilterDecodersWithAccess(bool isAdmin, IEnumerable<DecoderModel> decoders);
    }
}
