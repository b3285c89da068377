/*
 * Pairs a camera id with whether its mechanical PTZ is selected; both values are fixed by the
 * constructor and can't be changed from outside the class.
 */
#pragma warning disable 1591

using System.Xml.Serialization;

namespace Client.Configuration.Application.Settings
{
    /// <summary>
    /// A PTZ selection for a camera.
    /// </summary>
    public class CameraPtzSelection
    {

        public int CameraId { get; private set; }
        public bool IsMechanicalPtzSelected { get; private set; }

        public CameraPtzSelection(int cameraId, bool isMechanicalPtzSelected)
        {
            CameraId = cameraId;
            IsMechanicalPtzSelected = isMechanicalPtzSelected;
        }
    }
}
