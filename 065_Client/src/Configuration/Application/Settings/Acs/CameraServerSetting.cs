using System;
using System.Xml.Serialization;

namespace Client.Configuration.Application.Settings.Acs
{
    /// <summary>
    /// Configuration for a camera's source on a server.
    /// </summary>
    [Serializable]
    [XmlRoot("CameraServerSetting")]
    public class CameraServerSetting
    {
        /// <summary>
        /// The parameterless constructor is needed for XML serialization and gives an empty server
        /// and camera id -1.
        /// </summary>
        public CameraServerSetting()
            :this(Guid.Empty, -1)
        {
        }

        /// <summary>
        /// The value -1 is what a parameterless instance carries for CameraId.
        /// </summary>
        public CameraServerSetting(Guid serverId, int cameraId)
        {
            ServerId = serverId;
            CameraId = cameraId;
        }

        /// <summary>
        /// The server ID of a source server.
        /// </summary>
        public Guid ServerId { get; set; }

        /// <summary>
        /// The camera ID on the source server for a camera.
        /// </summary>
        public int CameraId { get; set; }

    }
}
