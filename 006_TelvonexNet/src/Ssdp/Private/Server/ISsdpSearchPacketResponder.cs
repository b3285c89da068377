/*
 * Disposable component that listens for and answers SSDP search packets.
 */
using System;

namespace Telvonex.Net.Ssdp.Private.Server
{
    interface ISsdpSearchPacketResponder : IDisposable
    {
        void StartListenAndRespond();

        void StopListenAndRespond();
    }
}
