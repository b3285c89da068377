/*
 * Supplies the camera management flyouts, each as an IFlyoutItemViewModel.
 */
namespace Client.Management.DeviceManagement;

using System.Collections.Generic;
using Client.Common.Flyout;

public interface ICameraManagementFlyoutProvider
{
    IEnumerable<IFlyoutItemViewModel> Provide();
}
