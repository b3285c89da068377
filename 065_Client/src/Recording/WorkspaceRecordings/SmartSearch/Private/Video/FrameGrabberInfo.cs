#region

using System;
using Client.Recording.FrameGrabber;

#endregion

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video
{
		/// <summary>
		/// Pairs a sample grabber with a camera id and a recording time range. Only RecordingEnd
		/// has a public setter, so the end can move after construction while the other values stay
		/// fixed.
		/// </summary>
		public class FrameGrabberInfo
		{
			public FrameGrabberInfo(int cameraId, DateTime startTime, DateTime endTime, VideoSampleGrabber grabber)
			{
				Grabber = grabber;
				CameraId = cameraId;
				RecordingStart = startTime;
				RecordingEnd = endTime;
			}

			public VideoSampleGrabber Grabber { get; private set; }

			public int CameraId { get; private set; }

			public DateTime RecordingStart { get; private set; }

			public DateTime RecordingEnd { get; set; }
		}
}
