/*
 * Immutable snapshot of a server's license: its status, an optional end time and the organization
 * name.
 */
using System;
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.LicenseHandlingNew;

public class LicenseInformation
{
    public LicenseInformation(ServerId serverId, LicenseStatus licenseStatus, DateTime? endTime, string organizationName)
    {
        this.ServerId = serverId;
        this.LicenseStatus = licenseStatus;
        this.EndTime = endTime;
        this.OrganizationName = organizationName;
    }

    public ServerId ServerId { get; }
    public LicenseStatus LicenseStatus { get; }
    public DateTime? EndTime { get; }
    public string OrganizationName { get; }

    /// <summary>
    /// Equal when all four values match, and GetHashCode combines the same four, so equal snapshots
    /// hash alike and a change to any field shows when old and new are compared.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is LicenseInformation other &&
               ServerId == other.ServerId &&
               LicenseStatus == other.LicenseStatus &&
               EndTime == other.EndTime &&
               OrganizationName == other.OrganizationName;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(ServerId, LicenseStatus, EndTime, OrganizationName);
    }
}
