using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;

namespace Client.Common.AuditLogging
{
    /// <summary>
    /// What the live view writes to the camera's server's audit log: live streaming started and stopped,
    /// door station calls answered, declined, ignored and ended, and speaking started and stopped.
    /// </summary>
    public interface ILiveViewAuditLog
    {
        void LiveStreamingStarted(int? cameraId, ServerId serverId);

        void LiveStreamingStopped(int? cameraId, ServerId serverId);

        void CallAnswer(IdDto cameraId);

        void CallDecline(IdDto cameraId);

        void CallIgnore(IdDto cameraId);

        void CallEnd(IdDto cameraId);

        void SpeakStarted(IdDto cameraId);

        void SpeakStopped(IdDto cameraId);
    }
}
