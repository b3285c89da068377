using WindowsClientApi.Common;

namespace Client.Views.Cameras.DoorStation.Private
{
    /// <summary>
    /// A door station call waiting to be answered: the calling camera and the call's id.
    /// </summary>
    internal class IncomingCall
    {
        public IncomingCall(IdDto cameraId, string callId)
        {
            CameraId = cameraId;
            CallId = callId;
        }

        public IdDto CameraId { get; }

        public string CallId { get; }
    }
}
