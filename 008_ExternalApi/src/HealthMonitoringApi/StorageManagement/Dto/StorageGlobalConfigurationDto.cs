/*
 * Enums for a disk's access status and a storage kind, each member pinned to an explicit integer
 * value.
 */
namespace ExternalApi.HealthMonitoringApi.StorageManagement.Dto;

public enum DiskStatusDto
{
    Ok = 0,
    Unavailable = 1,
    NoPermissions = 2,
}

public enum StorageTypeDto
{
    Drive = 0,
    TelvonexRecorder = 1,
}
