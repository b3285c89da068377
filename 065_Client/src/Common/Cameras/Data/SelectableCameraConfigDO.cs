/*
 * Specializes SelectableDO for CameraConfigDO, adding no members.
 */
namespace Client.Common.Cameras.Data
{
	public class SelectableCameraConfigDO : SelectableDO<CameraConfigDO>
	{
	}
}
