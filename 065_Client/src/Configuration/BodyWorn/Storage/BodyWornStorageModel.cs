/*
 * Holds one storage entry for selection: its storage identity, the text shown for it and whether
 * it is currently available.
 */
using WindowsClientApi.Services.StorageManagement.StorageIdentification;

namespace Client.Configuration.BodyWorn.Storage
{
    internal class BodyWornStorageModel
    {
        public StorageIdentityDto StorageIdentityDto { get; set; }
        public string DisplayName { get; set; }
        public bool IsStorageAvailable { get; set; }
    }
}
