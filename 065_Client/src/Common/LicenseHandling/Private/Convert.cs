/*
 * Converts licensing transfer objects received from the server API into the client's license
 * types. ToLicenseStatus is the only public entry point. It maps scalar fields directly and hands
 * each nested collection to a private converter that builds the client type and materializes a
 * list. A null status object converts to null, while an unknown license mode throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.Licensing.Dtos;

namespace Client.Common.LicenseHandling.Private
{
    internal static class Convert
    {
        /// <summary>
        /// Returns null for a null transfer object, so callers such as GetLicenseStatusAsync can
        /// pass on a null. The serverId is supplied by the caller and does not come from the
        /// transfer object.
        /// </summary>
        public static LicenseStatus ToLicenseStatus(ServerId serverId, LicenseStatusDto licenseStatusDto)
        {
            return licenseStatusDto == null
                ? null
                : new LicenseStatus(
                    serverId,
                    licenseStatusDto.IsReliable,
                    licenseStatusDto.IsFullyLicensed,
                    licenseStatusDto.IsNvr,
                    licenseStatusDto.IsUpgraded,
                    ToLicenseMode(licenseStatusDto.LicenseMode),
                    licenseStatusDto.NumberOfCoreLicensesNeeded,
                    licenseStatusDto.NumberOfUniversalLicensesNeeded,
                    licenseStatusDto.NumberOfCoreLicensesAdded,
                    licenseStatusDto.NumberOfUniversalLicensesAdded,
                    ToLicenseViewModel(licenseStatusDto.Licenses),
                    ToLicenseUnit(licenseStatusDto.LicensedDevices),
                    ToTrialDevices(licenseStatusDto.TrialDeviceDtos),
                    ToLicenseNeed(licenseStatusDto.ExpiredTrialDeviceDtos));
        }

        /// <summary>
        /// Only the three listed modes are mapped. Any other value throws
        /// ArgumentOutOfRangeException and so aborts the whole status conversion.
        /// </summary>
        private static LicenseMode ToLicenseMode(LicenseModeDto licenseMode)
        {
            switch (licenseMode)
            {
                case LicenseModeDto.Unregistered:
                    return LicenseMode.Unregistered;

                case LicenseModeDto.Registered:
                    return LicenseMode.Registered;

                case LicenseModeDto.Reactivate:
                    return LicenseMode.Reactivate;

                default:
                    throw new ArgumentOutOfRangeException(nameof(licenseMode), licenseMode, null);
            }
        }

        /// <summary>
        /// Each license transfer object and its Content are read directly. ToList builds the view
        /// models at once instead of deferring the work to later enumeration.
        /// </summary>
        private static IReadOnlyCollection<LicenseViewModel> ToLicenseViewModel(IEnumerable<LicenseDto> licenses)
        {
            return licenses
                .Select(licenseDto => new LicenseViewModel(
                    licenseDto.LicenseKey,
                    licenseDto.IsBlocked,
                    licenseDto.Content.Cores,
                    licenseDto.Content.UpgradedCores,
                    licenseDto.Content.Universals,
                    licenseDto.Content.CoreToUniversalUpgrades,
                    licenseDto.Content.Acs4ToUniversalUpgrades))
                .ToList();
        }

        /// <summary>
        /// Passes each device's license id collection and non-licensable flag through unchanged.
        /// </summary>
        private static IReadOnlyCollection<LicenseUnit> ToLicenseUnit(IEnumerable<LicenseUnitDto> licesedDevices)
        {
            return licesedDevices.Select(d => new LicenseUnit(d.LicenseIds, d.IsNonLicensable)).ToList();
        }

        /// <summary>
        /// Trial timing values are passed through as received. The non-licensable flag is given
        /// explicitly rather than left at the TrialDevice default.
        /// </summary>
        private static IReadOnlyCollection<TrialDevice> ToTrialDevices(IEnumerable<TrialDeviceDto> trialDeviceDtos)
        {
            return trialDeviceDtos.Select(d => new TrialDevice(d.DeviceIdentifiers, d.CreationTimestamp, d.AccumulatedTimestamp, d.IsNonLicensable)).ToList();
        }

        /// <summary>
        /// Expired trial devices become LicenseNeed entries, which LicenseStatus exposes as
        /// ExpiredTrialDevices.
        /// </summary>
        private static IReadOnlyCollection<LicenseNeed> ToLicenseNeed(IEnumerable<LicenseNeedDto> needs)
        {
            return needs.Select(d => new LicenseNeed(d.LicenseIds, d.CreationTimestamp, d.AccumulatedTimeSpan, d.IsNonLicensable)).ToList();
        }
    }
}
