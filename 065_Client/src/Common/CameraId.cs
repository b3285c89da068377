/*
 * Identifies a camera by numeric id and server; a missing id, from a null int or a model without
 * Id, becomes 0.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cameras.Data;

namespace Client.Common;

public class CameraId : DbId
{
    public CameraId(int cameraId, ServerId serverId)
        : base(cameraId, serverId)
    {
    }

    public CameraId(int? cameraId, ServerId serverId)
       : base(cameraId.GetValueOrDefault(), serverId)
    {
    }

    public CameraId(CameraModel cameraModel)
        : base(cameraModel.Id.GetValueOrDefault(), cameraModel.ServerId)
    {
    }
}
