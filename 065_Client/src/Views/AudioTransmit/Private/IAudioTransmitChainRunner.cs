/*
 * Declares an asynchronous run that takes an output byte-write filter, a cancellation token and an
 * optional callback.
 */
namespace Client.Views.AudioTransmit.Private
{
    using Telvonex.MediaStreaming;
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    internal interface IAudioTransmitChainRunner
    {
        Task RunAsync(IByteWriteFilter transmitOutputFilter, CancellationToken ct, Action startedAction = null);
    }
}
