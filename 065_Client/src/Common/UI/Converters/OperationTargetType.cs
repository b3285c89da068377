/*
 * Marks whether an operation targets a device, which is zero, or a camera.
 */
namespace Client.Common.UI.Converters
{
    public enum OperationTargetType
    {
        Device = 0,
        Camera,
    }
}
