/*
 * Holds one icon placed on a camera's timeline at a point in time, with its image, size, optional
 * icon character string and tooltip view type, and takes its database identity from DatabaseModel.
 */
using System.Windows;
using System.Windows.Media;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cameras.Data;

namespace Client.Common.UI.Controls.TimeLine
{
    public class TimelineIcon : DatabaseModel
    {
        /// <summary>
        /// Builds an icon without id, version or server, leaving those to DatabaseModel's default
        /// constructor.
        /// </summary>
        public TimelineIcon(CameraId cameraId, string filterType, System.DateTime position, ImageSource image, Size imageSize, string iconUnicodeString = null)
        {
            this.CameraId = cameraId;
            FilterType = filterType;
            Position = position;
            Image = image;
            ImageSize = imageSize;
            IconUnicodeString = iconUnicodeString;
        }

        /// <summary>
        /// For an icon that already has a stored identity; id, version and server id go to
        /// DatabaseModel.
        /// </summary>
        public TimelineIcon(int? id, int? version, ServerId serverId, CameraId cameraId, string filterType, System.DateTime position, ImageSource image, Size imageSize, string iconUnicodeString)
            : base(id, version, serverId)
        {
            this.CameraId = cameraId;
            FilterType = filterType;
            Position = position;
            Image = image;
            ImageSize = imageSize;
            IconUnicodeString = iconUnicodeString;
        }

        public string FilterType { get; set; }

        public CameraId CameraId { get; set; }

        public System.DateTime Position { get; set; }

        public string IconUnicodeString { get; set; }

        public virtual ImageSource Image { get; set; }

        public Size ImageSize { get; set; }

        public System.Type ToolTipViewType { get; set; }
    }
}
