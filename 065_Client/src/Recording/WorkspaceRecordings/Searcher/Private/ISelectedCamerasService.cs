/*
 * Pairs a write and a read of selected camera ids, both keyed by server, so a selection is updated
 * and fetched for one server at a time.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Recording.WorkspaceRecordings;
using System.Collections.Generic;

namespace Client.Recording.WorkspaceRecordings.Searcher.Private
{
    public interface ISelectedCamerasService
    {
        IEnumerable<CameraId> GetSelectedCameraIds(ServerId selectedServer);
        void UpdateSelection(IEnumerable<CameraId> selectedCameras, ServerId selectedServer);
    }
}
