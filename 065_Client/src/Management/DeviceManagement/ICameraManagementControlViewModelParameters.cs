/*
 * Read-only flags saying which optional columns the camera management control shows.
 */
namespace Client.Management.DeviceManagement;

public interface ICameraManagementControlViewModelParameters
{
    bool IsCameraNamesColumnVisible { get; }
    bool IsManufacturerColumnVisible { get; }
    bool IsHttpsColumnVisible { get; }
    bool IsDotxColumnVisible { get; }
}
