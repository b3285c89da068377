/*
 * Supplies camera-management settings for the AcsOnly-marked build, and turns on all four optional
 * device-list columns.
 */
namespace Client.Management.DeviceManagement;

[Telvonex.Core.DependencyInjection.AcsOnly]
public class AcsCameraManagementControlViewModelParameters : ICameraManagementControlViewModelParameters
{
    public bool IsCameraNamesColumnVisible => true;

    public bool IsManufacturerColumnVisible => true;

    public bool IsHttpsColumnVisible => true;

    public bool IsDotxColumnVisible => true;
}
