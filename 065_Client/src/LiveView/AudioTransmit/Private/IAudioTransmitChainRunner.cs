namespace Client.LiveView.AudioTransmit.Private
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.MediaStreaming;

    /// <summary>
    /// What callers use of <see cref="AudioTransmitChainRunner"/>.
    /// </summary>
    internal interface IAudioTransmitChainRunner
    {
        Task RunAsync(IByteWriteFilter transmitOutputFilter, CancellationToken ct, Action startedAction = null);
    }
}
