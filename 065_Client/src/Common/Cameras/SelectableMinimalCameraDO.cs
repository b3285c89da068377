/*
 * Closes the generic selectable wrapper over MinimalCameraViewModel as a named, non-generic type.
 */
namespace Client.Common.Cameras
{
    using JetBrains.Annotations;

    using Client.Common.Cameras.Data;

    public class SelectableMinimalCameraDO : SelectableDO<MinimalCameraViewModel>
    {
    }
}
