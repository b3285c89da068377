/*
 * Pairs one device's action data with a NoActionReason; the action data is fixed at construction
 * while the reason stays settable afterwards.
 */
namespace Client.Management.DeviceCredentials.Shared.Wizard.DeviceActionList
{
    class DeviceActData
    {
        public DeviceActData(DeviceActionDataBase deviceActionData, NoActionReason noActionReason)
        {
            DeviceActionData = deviceActionData;
            this.NoActionReason = noActionReason;
        }

        public DeviceActionDataBase DeviceActionData { get; }
        public NoActionReason NoActionReason { get; set; }
    }
}
