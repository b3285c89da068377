/*
 * Server event naming the cameras to reconnect, as a read-only list.
 */
namespace WindowsClientApi.Video.LiveViewStreaming
{
    using WindowsClientApi.Common;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract]
    public class ReconnectCamerasDtoEventArgs : ServerEventArgs
    {
        public ReconnectCamerasDtoEventArgs(IEnumerable<int> cameraIds)
        {
            // ToList takes a snapshot of the ids, so later changes to the source sequence don't
            // show. A null cameraIds makes ToList throw ArgumentNullException.
            this.CameraIds = new ReadOnlyCollection<int>(cameraIds.ToList());
        }

        [DataMember]
        public ReadOnlyCollection<int> CameraIds { get; private set; }
    }
}
