/*
 * Runs a client installer silently on a pool thread and reduces its exit code to two results.
 * Codes 0 and 3010 count as success. Every other code counts as failure, including the case where
 * starting the installer throws.
 */
using Telvonex.Core.Logging;
using System;
using System.Threading.Tasks;

namespace Client.Application.LogOn.Private.ClientSwitch
{
    internal class ClientSwitchMsiService : IClientSwitchMsiService
    {
        /// <summary>
        /// Standard Windows Installer switches: install the package at {0} with no UI and no
        /// restart. Two public properties are also set to 1.
        /// </summary>
        private const string Parameters = "/i \"{0}\" /quiet /qn /norestart SKIPINSTALLUPDATER=1 MULTICLIENT=1";

        private const int Undefined = -1; // Just used locally, not used by Windows
        private const int InstallSuccessful = 0;
        private const int RebootRequired = 3010;

        private readonly IClientInstaller clientInstaller;

        public ClientSwitchMsiService(IClientInstaller clientInstaller)
        {
            this.clientInstaller = clientInstaller;
        }

        public async Task<ClientSwitchInstallationResult> ExecuteAsync(string clientSetupPath)
        {
            return await Task.Run(() =>
            {
                // Stays -1 when Run throws, so a failed launch maps to InstallFailed and never to
                // success.
                var result = Undefined;

                try
                {
                    result = clientInstaller.Run(clientSetupPath, Parameters, true);
                    Log.Info("The exit code of the installer process was: {0}", result);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn("Install of client failed: {0}", ex);
                }

                return ConvertExitCode(result);
            });
        }

        private ClientSwitchInstallationResult ConvertExitCode(int exitCode)
        {
            // A reboot-required code counts as success, so a pending restart does not stop the
            // switch. Both -1 and any unknown code fail.
            if (exitCode == InstallSuccessful || exitCode == RebootRequired)
            {
                return ClientSwitchInstallationResult.InstallSuccessful;
            }

            return ClientSwitchInstallationResult.InstallFailed;
        }
    }
}
