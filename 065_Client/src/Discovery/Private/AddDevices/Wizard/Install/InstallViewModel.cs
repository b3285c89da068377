/*
 * Runs the installation step of the add-devices wizard. On entry it installs the selected devices
 * first, then the cameras through the site-designer or quick service as WizardState.IsSiteDesigner
 * picks, then reads the license status, writing each result into the shared WizardState. A new
 * CancellationTokenSource is made on each entry, cancelled by OnPreviewCancelWizard and disposed
 * in AppendToWizardData, so a wizard cancel aborts the install calls. The page allows cancel but
 * neither back nor next, and marks itself skipped once the work ends, whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Client.Common.LicenseHandling;
using Client.Common.UI.Wizard;
using Client.Discovery.Private.AddDevices.Wizard.Install.DeviceInstallation;
using Client.Discovery.Private.AddDevices.Wizard.Install.Quick;
using Client.Discovery.Private.AddDevices.Wizard.Install.SiteDesigner;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Discovery.Private.AddDevices.Wizard.Install
{
    internal class InstallViewModel : WizardPageViewModelBase<WizardState>, IInstallViewModel
    {
        private readonly IServerSelectionService serverSelectionService;
        private readonly ILicenseStatusService licenseStatusService;
        private readonly IDeviceInstallService deviceInstallService;
        private readonly IInstallQuickCameraService quickCameraService;
        private readonly IInstallSiteDesignerService installSiteDesignerService;

        /// <summary>
        /// Null before the first entry and again after AppendToWizardData, which is why every use
        /// goes through ?.
        /// </summary>
        private CancellationTokenSource cts;

        public InstallViewModel(IServerSelectionService serverSelectionService,
            ILicenseStatusService licenseStatusService,
            IDeviceInstallService deviceInstallService,
            IInstallQuickCameraService quickCameraService,
            IInstallSiteDesignerService installSiteDesignerService)
        {
            this.serverSelectionService = serverSelectionService;
            this.licenseStatusService = licenseStatusService;
            this.deviceInstallService = deviceInstallService;
            this.quickCameraService = quickCameraService;
            this.installSiteDesignerService = installSiteDesignerService;
        }

        public override string Title { get { return Resources.SetupWizard_Installing; } }

        public override bool CanCancelWizard
        {
            get { return true; }
        }

        public override bool CanNavigateToPrevious
        {
            get { return false; }
        }

        public override bool CanNavigateToNext
        {
            get { return false; }
        }

        public override bool OnPreviewCancelWizard(WizardState wizardState)
        {
            // The flag is set before the token is signalled, so later pages can tell an install
            // that was started and cancelled from one that never ran; the method always returns
            // true.
            wizardState.IsInstallationStartedAndCanceled = true;
            cts?.Cancel();
            return true;
        }

        public override async Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            try
            {
                // Any source left from an earlier entry is disposed before being replaced, so
                // re-entering the page starts with a token that is not cancelled.
                cts?.Dispose();
                cts = new CancellationTokenSource();
                IEnumerable<AddDeviceResultDto> deviceResults = Enumerable.Empty<AddDeviceResultDto>();
                if (wizardState.Devices.Any())
                {
                    deviceResults = await deviceInstallService.InstallDevicesAsync(wizardState.Devices, cts.Token);
                }
                if (wizardState.Cameras.Any())
                {
                    if (wizardState.IsSiteDesigner)
                    {
                        wizardState.Result =
                            await installSiteDesignerService.InstallCamerasAsync(wizardState.ServerId,
                                wizardState.Cameras, wizardState.Schedules, cts.Token);
                    }
                    else
                    {
                        wizardState.Result =
                            await quickCameraService.InstallCamerasAsync(wizardState.ServerId,
                                wizardState.Cameras, cts.Token);
                    }
                }
                // This also runs when no cameras were given; Result is then still the empty one
                // made by the WizardState constructor and only gains the device results.
                wizardState.Result.DeviceResults = deviceResults.ToList();

                // The license status comes from the selection service's server, not
                // wizardState.ServerId, and uses CancellationToken.None, so a cancel cannot
                // interrupt this call.
                LicenseStatus licenseStatus = await licenseStatusService.GetLicenseStatusAsync(serverSelectionService.SelectedServerId, CancellationToken.None);

                wizardState.LicenseStatus = licenseStatus;
            }
            catch (OperationCanceledException)
            {
                // Don't do anything, the installation was cancelled
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Any other non-fatal failure, from the installs or the license query, replaces
                // Result with an unknown-error result; LicenseStatus keeps its old value if the
                // failure came before it was read.
                Log.Warn(ex);
                wizardState.Result = new InstallationResult(Resources.SetupWizard_ErrorReason_Unknown);
            }

            // This is reached after success, after a handled failure and after cancellation alike.
            IsSkipped = true;
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            cts?.Dispose();
            cts = null;
        }
    }
}
