namespace Telvonex.DeviceDiscovery.Private.Protocol.WsDiscovery.Client
{
    using System;
    using System.Net;

    /// <summary>
    /// One reply to a probe: who sent it, the raw SOAP message, and the id of the probe it answers.
    /// </summary>
    internal sealed class OnProbeResponseEventArgs : EventArgs
    {
        public OnProbeResponseEventArgs(IPEndPoint endpoint, string message, Guid probeMessageId)
        {
            Endpoint = endpoint;
            Message = message;
            ProbeMessageId = probeMessageId;
        }

        public IPEndPoint Endpoint { get; }

        public string Message { get; }

        public Guid ProbeMessageId { get; }
    }
}
