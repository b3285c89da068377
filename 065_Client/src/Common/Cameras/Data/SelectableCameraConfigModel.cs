/*
 * Pairs a CameraConfigDO with a checked flag for selectable lists.
 */
namespace Client.Common.Cameras.Data
{
    public class SelectableCameraConfigModel : SelectableModel<CameraConfigDO> { }
}
