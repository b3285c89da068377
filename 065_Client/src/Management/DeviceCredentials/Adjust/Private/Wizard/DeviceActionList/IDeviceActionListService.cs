/*
 * Extends the shared device action list service with a per-device check that returns, through out
 * values, whether the action is possible and intended and the text to show, and with an update
 * that takes the selected role and a PTZ-control flag.
 */
using Client.Management.DeviceCredentials.Shared.Wizard.DeviceActionList;
using Client.Management.DevicePassword.Internal;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard.DeviceActionList
{
    internal interface IDeviceActionListService : IDeviceActionListServiceBase
    {
        void GetActionIsPossibleAndIntendedAndText(DeviceActData deviceActData, bool excludeDevicesNotSelectedChecked, bool roleIsChosen, out bool actionIsPossibleAndIntended, out string text);

        void UpdateDevicesToOperateOn(bool excludeDevicesNotSelectedChecked, RoleViewModel selectedRole, bool isControllingPtz);
    }
}
