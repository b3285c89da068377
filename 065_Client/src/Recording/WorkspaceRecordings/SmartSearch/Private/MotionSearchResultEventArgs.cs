/*
 * Carries one motion search result for a camera: the time it refers to, whether motion was found
 * there and whether the recording ended. Only CameraId can be reassigned later.
 */
using System;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    public class MotionSearchResultEventArgs : EventArgs
    {
        public MotionSearchResultEventArgs(int cameraId, DateTime time, bool motionDetected, bool endOfRecording)
        {
            CameraId = cameraId;
            Time = time;
            MotionDetected = motionDetected;
			EndOfRecording = endOfRecording;
        }

        public int CameraId { get; set; }
		public bool EndOfRecording { get; private set; }
	    public bool MotionDetected { get; private set; }
        public DateTime Time { get; private set; }
    }
}
