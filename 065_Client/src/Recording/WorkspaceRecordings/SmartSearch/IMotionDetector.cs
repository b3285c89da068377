using System.Drawing;

namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    /// <summary>
    /// Interface for making a motion detector. 
    /// Can decide if there is enough change between the two video frames provided to trigger a motion search. 
    /// </summary>
    public interface IMotionDetector
    {
        /// <param name="videoFrame1">first frame - assumed to be logically before the second frame video wise</param>
        /// <param name="videoFrame2">either the same frame or a subsequent frame to the first frame</param>
        /// <returns>true of video frames are significantly different</returns>
        bool CheckMotion(Bitmap videoFrame1, Bitmap videoFrame2);
    }
}
