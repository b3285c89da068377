/*
 * Restore point settings: whether automatic restore points are on, and the most that may be kept.
 * One constructor lets Dto's parameterless constructor handle the server id; the other passes a
 * given server id.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

[DataContract]
public class RestorePointConfigurationDto : Dto
{
    /// <summary>
    /// Uses Dto's parameterless constructor for the server id and stores the two values as given.
    /// </summary>
    public RestorePointConfigurationDto(bool isAutomaticRestorePointsEnabled, int maxNumberOfAutomaticRestorePoints)
    {
        IsAutomaticRestorePointsEnabled = isAutomaticRestorePointsEnabled;
        MaxNumberOfAutomaticRestorePoints = maxNumberOfAutomaticRestorePoints;
    }

    /// <summary>
    /// The same as the other constructor, but passes the given server id to Dto first.
    /// </summary>
    public RestorePointConfigurationDto(Guid serverId,
        bool isAutomaticRestorePointsEnabled, int maxNumberOfAutomaticRestorePoints) : base(serverId)
    {
        IsAutomaticRestorePointsEnabled = isAutomaticRestorePointsEnabled;
        MaxNumberOfAutomaticRestorePoints = maxNumberOfAutomaticRestorePoints;
    }

    /// <summary>
    /// Leaves the flag false and the maximum at zero.
    /// </summary>
    private RestorePointConfigurationDto()
    {
    }

    [DataMember] public bool IsAutomaticRestorePointsEnabled { get; private set; }
    [DataMember] public int MaxNumberOfAutomaticRestorePoints { get; private set; }
}
