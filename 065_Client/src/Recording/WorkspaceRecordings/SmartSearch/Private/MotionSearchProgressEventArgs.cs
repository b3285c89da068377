/*
 * Carries the progress value that one camera reported during a motion search, identified by camera
 * id and server id; the values are fixed at construction.
 */
using System;
using Telvonex.ClientCommunication.Servers;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    public class MotionSearchProgressEventArgs : EventArgs
    {
        public MotionSearchProgressEventArgs(int cameraId, ServerId serverId, int progressValue)
        {
            CameraId = cameraId;
            ProgressValue = progressValue;
            ServerId = serverId;
        }

        public int CameraId { get; private set; }
        public int ProgressValue { get; private set; }
        public ServerId ServerId { get; private set; }
    }
}
