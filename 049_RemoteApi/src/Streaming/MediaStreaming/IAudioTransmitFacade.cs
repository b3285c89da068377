using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// Audio sent from the client to a device.
    /// </summary>
    [ServiceContract]
    public interface IAudioTransmitFacade
    {
        /// <summary>
        /// Prepares an audio transmit stream for the specified device.
        /// </summary>
        /// <param name="ct">Cancellation</param>
        /// <returns>Identifier of the prepared transmit stream</returns>
        Task<Guid> PrepareAudioTransmitStreamAsync(IdDto deviceId, CancellationToken ct);
    }
}
