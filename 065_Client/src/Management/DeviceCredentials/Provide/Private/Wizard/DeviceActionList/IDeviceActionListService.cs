/*
 * Extends the shared device action list service. Both methods take the exclude-unselected flag and
 * the skip-if-credentials-cannot-be-verified flag, and the per-device check returns its verdict
 * and text through out values.
 */
using Client.Management.DeviceCredentials.Shared.Wizard.DeviceActionList;

namespace Client.Management.DeviceCredentials.Provide.Private.Wizard.DeviceActionList
{
    internal interface IDeviceActionListService : IDeviceActionListServiceBase
    {
        void GetActionIsPossibleAndIntendedAndText(DeviceActData deviceActData, bool excludeDevicesNotSelectedChecked, bool skipUpdateIfCredentialsCannotBeVerifiedChecked, out bool actionIsPossibleAndIntended, out string text);

        void UpdateDevicesToOperateOn(bool excludeDevicesNotSelectedChecked, bool skipUpdateIfCredentialsCannotBeVerifiedChecked);
    }
}
