/*
 * Job handle for a firmware upgrade. It passes the root handle to JobHandleDto and adds the
 * handles of the client import and client download jobs.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common.LongRunning;

namespace WindowsClientApi.DeviceHandling.UpgradeFirmware;

[DataContract]
public class UpgradeJobHandleDto(Guid rootJobHandle, Guid clientImportJobHandle, Guid clientDownloadJobHandle)
    : JobHandleDto(rootJobHandle)
{
    [DataMember] public Guid ClientImportJobHandle { get; private set; } = clientImportJobHandle;
    /// <summary>
    /// Unlike ClientImportJobHandle, this handle has a public setter and can be replaced after
    /// construction.
    /// </summary>
    [DataMember] public Guid ClientDownloadJobHandle { get; set; } = clientDownloadJobHandle;
}
