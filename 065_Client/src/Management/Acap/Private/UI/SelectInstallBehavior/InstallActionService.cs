/*
 * Decides, for each wizard device, whether installing an ACAP means Install, Upgrade, Downgrade,
 * Overwrite or Unsupported. It first resolves the name to look for among installed applications.
 * Next it finds a target version per device: from the ACAP file facade for a known type, or from
 * the local file version when the type is None or the fetch throws CommunicationException. Finally
 * it compares that target with the version the device reports as installed.
 */
using CA.Core.Acap;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Acap;

namespace Client.Management.Acap.Private.UI.SelectInstallBehavior
{
    /// <summary>
    /// Service which determines the correct install action to be taken for an installation.
    /// </summary>
    internal class InstallActionService : IInstallActionService
    {
        /// <summary>
        /// Used as the version for unsupported devices, and as the fallback target when no local
        /// file version is given.
        /// </summary>
        private static readonly Version VersionZero = new Version(0, 0);

        private readonly IAcapFileFacade acapFileFacade;

        /// <summary>Initializes a new instance of the <see cref="InstallActionService"/> class.</summary>
        /// <param name="acapFileFacade">The ACAP file facade.</param>
        public InstallActionService(IAcapFileFacade acapFileFacade)
        {
            this.acapFileFacade = acapFileFacade;
        }

        /// <inheritdoc/>
        public async Task<IList<DeviceInstallAction>> GetDeviceInstallActionsAsync(
            IList<InstallWizardDevice> installWizardDevices,
            AcapType acapType,
            string applicationNiceName,
            Version localFileVersion,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(installWizardDevices);
            Parameter.RequiresNotNull(applicationNiceName);

            ct.ThrowIfCancellationRequested();

            string applicationName = GetAcapName(acapType, applicationNiceName);

            // The dictionary is keyed by the devices' own IdDto instances. If the same id appears
            // twice, ToDictionary throws.
            IDictionary<IdDto, Version> latestVersionsAvailable = await this.GetLatestVersionsAvailableAsync(
                installWizardDevices.Convert(item => item.DeviceId),
                acapType,
                localFileVersion,
                ct);

            return CreateInstallActions(installWizardDevices, latestVersionsAvailable, acapType, applicationName);
        }

        private static IList<DeviceInstallAction> CreateInstallActions(
            IList<InstallWizardDevice> devices,
            IDictionary<IdDto, Version> latestVersionsAvailable,
            AcapType acapType,
            string applicationName)
        {
            var deviceInstallActions = new List<DeviceInstallAction>();
            // Only devices that have a target version get an action. Any device missing from the
            // dictionary is left out of the result.
            var endpointsWithActions = devices.Where(device => latestVersionsAvailable.ContainsKey(device.DeviceId));

            foreach (var device in endpointsWithActions)
            {
                int endpointId = device.DeviceId.Id;

                // Unsupported devices skip the version comparison and are always reported with
                // version 0.0.
                if (!DeviceSupportAcapType(device, acapType))
                {
                    deviceInstallActions.Add(new DeviceInstallAction(endpointId, acapType, VersionZero, InstallAction.Unsupported));
                    continue;
                }

                Version latestVersionAvailable = latestVersionsAvailable[device.DeviceId];
                InstallAction installAction = DetermineDeviceInstallAction(latestVersionAvailable, device.InstalledApplicationData, applicationName);

                deviceInstallActions.Add(new DeviceInstallAction(endpointId, acapType, latestVersionAvailable, installAction));
            }

            return deviceInstallActions;
        }

        /// <summary>
        /// For a known type, the factory's name must equal AcapDataDto.Name exactly, or an
        /// installed copy is not found and the result is Install.
        /// </summary>
        private static string GetAcapName(AcapType acapType, string acapNiceName)
        {
            return acapType != AcapType.None
                ? CA.Core.Acap.AcapInfoFactory.GetAcapName(acapType)
                : acapNiceName;
        }

        private static InstallAction DetermineDeviceInstallAction(
            Version latestVersionAvailable,
            IReadOnlyList<AcapDataDto> applicationData,
            string applicationName)
        {
            // An installed copy with an empty or unparsable version is treated as Overwrite, not
            // as an upgrade.
            if (!TryGetInstalledAcap(applicationData, applicationName, out var application))
                return InstallAction.Install;

            if (!TryGetInstalledAcapVersion(application, out var installedAppVersion))
                return InstallAction.Overwrite;

            var installedAppVersionInspected = latestVersionAvailable;

            // A two-part installed version has Build -1, so the target is cut to major.minor. For
            // example, installed "1.2" against target 1.2.3 compares 1.2 with 1.2 and gives
            // Overwrite instead of Upgrade.
            if (installedAppVersion.Build < 0)
            {
                installedAppVersionInspected = new Version(latestVersionAvailable.Major, latestVersionAvailable.Minor);
            }

            if (installedAppVersionInspected == installedAppVersion)
                return InstallAction.Overwrite;

            // Example: installed 1.4.2 against target 1.5 gives Upgrade. Against target 1.3 it
            // gives Downgrade.
            return installedAppVersionInspected > installedAppVersion ? InstallAction.Upgrade : InstallAction.Downgrade;
        }

        private static bool TryGetInstalledAcap(IReadOnlyList<AcapDataDto> applicationData, string applicationName, out AcapDataDto application)
        {
            application = applicationData.FirstOrDefault(a => a.Name == applicationName);
            return application != null;
        }

        private static bool TryGetInstalledAcapVersion(AcapDataDto application, out Version version)
        {
            var targetVersion = application.Version;

            if (string.IsNullOrEmpty(targetVersion))
            {
                version = null;
                return false;
            }

            // Hyphens become dots, so "1-4-2" parses as 1.4.2. A string like "1.4.2-beta" becomes
            // "1.4.2.beta", fails to parse, and returns false.
            return Version.TryParse(targetVersion.Replace('-', '.'), out version);
        }

        private async Task<IDictionary<IdDto, Version>> GetLatestVersionsAvailableAsync(
            IReadOnlyList<IdDto> devices,
            AcapType acapType,
            Version localFileVersion,
            CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            // Only known types are looked up on the server. Type None goes straight to the
            // local-version fallback.
            if (acapType != AcapType.None)
            {
                try
                {
                    return await this.FetchLatestVersionsAsync(devices, acapType, ct);
                }
                catch (CommunicationException ex)
                {
                    // Only CommunicationException is swallowed. Other exceptions from the fetch
                    // propagate to the caller.
                    Log.Warn("Communication exception when fetching ACAP version: {0}", ex);
                }
            }

            // On the fallback path, every device gets the same target version.
            var version = localFileVersion ?? VersionZero;
            return devices.ToDictionary(item => item, item => version);
        }

        private async Task<IDictionary<IdDto, Version>> FetchLatestVersionsAsync(IReadOnlyList<IdDto> deviceIds, AcapType acapType, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            var latestVersionsFromServer = await this.acapFileFacade.GetLatestAcapFileVersionAsync(
                deviceIds,
                Converter.ToApplicationTypeDto(acapType),
                ct);

            // Server results are looked up by the numeric Id, while the returned dictionary is
            // keyed by the IdDto itself.
            return deviceIds.ToDictionary(dto => dto, dto => latestVersionsFromServer[dto.Id]);
        }

        private static bool DeviceSupportAcapType(InstallWizardDevice device, AcapType acapType)
        {
            // A device that reports no ACAP support is Unsupported for every type.
            if (!device.SupportsAcaps)
                return false;

            switch (acapType)
            {
                case AcapType.CodeExecutorOne:
                    return device.SupportedAcaps.Contains(SupportedAcapDto.CodeExecutorOne);
                case AcapType.ExampleApplicationOne:
                    return device.SupportedAcaps.Contains(SupportedAcapDto.ExampleApplicationOne);
                case AcapType.WebToolkit:
                    return device.SupportedAcaps.Contains(SupportedAcapDto.WebToolkit);
                // Types not listed here, including None, are accepted by any device that supports
                // ACAPs at all.
                default:
                    return true;
            }
        }
    }
}
