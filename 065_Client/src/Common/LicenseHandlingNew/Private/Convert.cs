/*
 * Maps licensing DTOs from the client API to this namespace's types. Each enum value has a
 * one-to-one counterpart. A value with no case throws ArgumentOutOfRangeException naming the
 * parameter instead of falling back to some default status.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.LicensingNew;
using WindowsClientApi.Common.LicensingNew.Dtos;

namespace Client.Common.LicenseHandlingNew.Private;

internal static class Convert
{
    /// <summary>
    /// A null DTO yields null rather than an object with defaults; the server id comes from the
    /// caller, end time and organization name are copied as they are, and only the status is
    /// converted and can throw.
    /// </summary>
    public static LicenseInformation ToLicenseInformation(ServerId serverId, LicenseInformationDto licenseInformationDto)
    {
        if (licenseInformationDto == null)
        {
            return null;
        }
        var licenseStatus = ToLicenseStatus(licenseInformationDto.LicenseStatus);

        return new LicenseInformation(serverId, licenseStatus, licenseInformationDto.EndTime, licenseInformationDto.OrganizationName);
    }

    /// <summary>
    /// For example, LicenseStatusDto.ResyncGrace becomes LicenseStatus.ResyncGrace, while any other
    /// number cast to the enum reaches the default case and throws.
    /// </summary>
    public static LicenseStatus ToLicenseStatus(LicenseStatusDto licenseStatusDto)
    {
        switch (licenseStatusDto)
        {
            case LicenseStatusDto.Unlicensed:
            {
                return LicenseStatus.Unlicensed;
            }
            case LicenseStatusDto.Trial:
            {
                return LicenseStatus.Trial;
            }
            case LicenseStatusDto.ResyncGrace:
            {
                return LicenseStatus.ResyncGrace;
            }
            case LicenseStatusDto.LicenseGrace:
            {
                return LicenseStatus.LicenseGrace;
            }
            case LicenseStatusDto.Licensed:
            {
                return LicenseStatus.Licensed;
            }
            case LicenseStatusDto.SoftUnlicensed:
            {
                return LicenseStatus.SoftUnlicensed;
            }
            default:
            {
                throw new ArgumentOutOfRangeException(nameof(licenseStatusDto), licenseStatusDto, null);
            }
        }
    }

    /// <summary>
    /// ConnectivityStatusService calls this for every fetched status; ForcedOffline maps to the
    /// value that ConnectivityStatus.IsForceOffline tests.
    /// </summary>
    public static LicenseConnectionStatus ToLicenseConnectionStatus(LicenseConnectionStatusDto licenseConnectionStatusDto)
    {
        switch (licenseConnectionStatusDto)
        {
            case LicenseConnectionStatusDto.Online:
            {
                return LicenseConnectionStatus.Online;
            }
            case LicenseConnectionStatusDto.Offline:
            {
                return LicenseConnectionStatus.Offline;
            }
            case LicenseConnectionStatusDto.ForcedOffline:
            {
                return LicenseConnectionStatus.ForcedOffline;
            }
            default:
            {
                throw new ArgumentOutOfRangeException(nameof(licenseConnectionStatusDto), licenseConnectionStatusDto, null);
            }
        }
    }
}
