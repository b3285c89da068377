/*
 * Reports the outcome of a camera rename: a successful result carries the id and new name, and a
 * failed one carries only the exception.
 */
using System;

namespace Client.Common.Cameras
{
    public class ChangeNameResult
    {
        public ChangeNameResult(int cameraId, string newName)
        {
            this.CameraId = cameraId;
            this.NewName = newName;
        }

        public ChangeNameResult(Exception exception)
        {
            this.Exception = exception;
        }

        /// <summary>
        /// Success depends only on Exception, so a failed result leaves CameraId at 0 and NewName
        /// at null.
        /// </summary>
        public bool IsSuccessful => this.Exception == null;

        public int CameraId { get; private set; }

        public string NewName { get; private set; }

        public Exception Exception { get; private set; }
    }
}
