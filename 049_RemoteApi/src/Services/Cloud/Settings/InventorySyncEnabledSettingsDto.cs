namespace WindowsClientApi.Services.Cloud.Settings
{
    using System.Runtime.Serialization;

    [DataContract]
    public class InventorySyncEnabledSettingsDto
    {
        public InventorySyncEnabledSettingsDto(bool inventorySyncEnabled)
        {
            InventorySyncEnabled = inventorySyncEnabled;
        }

        [DataMember]
        public bool InventorySyncEnabled { get; private set; }
    }
}
