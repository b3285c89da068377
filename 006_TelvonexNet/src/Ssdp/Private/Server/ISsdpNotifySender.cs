/*
 * Disposable sender that starts notify packets, forces one at once, or stops and sends bye-bye.
 */
using System;

namespace Telvonex.Net.Ssdp.Private.Server
{
    interface ISsdpNotifySender : IDisposable
    {
        void StartSendingNotifyPackets();

        void StopNotifySendingAndSendByeByePacket();

        void ForceSendNotify();
    }
}
