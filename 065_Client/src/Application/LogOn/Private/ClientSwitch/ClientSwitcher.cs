/*
 * Hands a log-on over to another client build that can talk to a server with a different protocol.
 * SwitchClientAsync first searches the installation folders for a matching client. If none is
 * found, it downloads an installer from the server, runs it through the MSI service, searches
 * again and launches the result. A launch gives up single-instance ownership, starts the new
 * process with the server and credentials on its command line, and closes the main window. The
 * connecting view model is shared with the downloader to show progress.
 */
using Telvonex.ClientCommunication;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Client;
using CA.Core.Processes;
using Client.Application.ApplicationWindow;
using Client.Application.LogOn.Private.UI;
using Client.Application.SingleInstance;
using Client.Configuration.Application.Settings.Servers;
using Client.Properties;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Application.LogOn.Private.ClientSwitch
{
    public class ClientSwitcher : IClientSwitcher
    {
        /// <summary>
        /// Written as --argumentVersion whenever the computed level is above 0. It stays 1 even at
        /// level 2, where the only change is the added previous-servers path.
        /// </summary>
        private const int ArgumentVersion = 1;

        private readonly IConnectingControlViewModel connectingControlViewModel;
        private readonly IMainWindow mainWindow;
        private readonly IClientDownloader clientDownloader;
        private readonly IPathProvider pathProvider;
        private readonly IFileOperations fileOperations;
        private readonly IProcessWrapper processWrapper;
        private readonly IClientSwitchMsiService clientSwitchMsiService;
        private readonly ISingleInstanceService singleInstanceService;

        public ClientSwitcher(
            IConnectingControlViewModel connectingControlViewModel,
            IMainWindow mainWindow,
            Func<IConnectingControlViewModel, IClientDownloader> clientDownloaderProvider,
            IPathProvider pathProvider,
            IFileOperations fileOperations,
            IProcessWrapper processWrapper,
            IClientSwitchMsiService clientSwitchMsiService,
            ISingleInstanceService singleInstanceService)
        {
            this.connectingControlViewModel = connectingControlViewModel;
            this.mainWindow = mainWindow;
            // The downloader is built around the same view model, so download progress appears on
            // the control this class also updates during installation.
            this.clientDownloader = clientDownloaderProvider(connectingControlViewModel);
            this.pathProvider = pathProvider;
            this.fileOperations = fileOperations;
            this.processWrapper = processWrapper;
            this.clientSwitchMsiService = clientSwitchMsiService;
            this.singleInstanceService = singleInstanceService;
        }

        public async Task<ClientSwitchResultCode> SwitchClientAsync(
        ClientSwitchTarget clientSwitchTarget,
            ServerData? serverWithAnotherProtocolVersion,
            string previousServersFilePath,
            CancellationToken ct)
        {
            // The later null-forgiving uses of the protocol version and the server rely on these
            // checks.
            Asserter.Requires(clientSwitchTarget.ProtocolVersion is not null);
            Asserter.Requires(serverWithAnotherProtocolVersion is not null);
            Asserter.Requires(!string.IsNullOrEmpty(previousServersFilePath));

            var clientInstallationPath = pathProvider.ClientInstallationPath;
            var legacyClientInstallationPath = pathProvider.LegacyClientInstallationPath;
            // Both roots are needed because every compatible-client search looks in both of them.
            if (clientInstallationPath is null || legacyClientInstallationPath is null)
            {
                Log.Warn("Failed to switch client because the client installation folder cannot be determined.");
                return ClientSwitchResultCode.SwitchFailed;
            }

            Log.Info($"Attempting to switch to a client that can connect to a server with application version {clientSwitchTarget.ApplicationVersion}");

            // Returns null or an empty string when no installed client matches the protocol and
            // application version.
            var existingClientPath = fileOperations.GetCompatibleClientPathOrDefault(
                clientInstallationPath,
                legacyClientInstallationPath,
                clientSwitchTarget.ProtocolVersion!,
                clientSwitchTarget.ApplicationVersion);

            if (!string.IsNullOrEmpty(existingClientPath))
            {
                Log.Info("Compatible client found, initiating client switch.");
                StartNewClientAndShutdown(serverWithAnotherProtocolVersion!, previousServersFilePath, existingClientPath, clientSwitchTarget.ProtocolVersion!);
                // Returns SwitchFailed even after a launch, so the current client's startup stops
                // instead of logging in. If the launch threw, the warning is only logged and the
                // result is the same.
                return ClientSwitchResultCode.SwitchFailed;
            }

            // Only servers with protocol major version 6 or higher, and a known address, can serve
            // an installer. For example, protocol 5.0.40 returns DownloadNotSupported.
            if (!IsClientDownloadSupported(clientSwitchTarget.ProtocolVersion!) || clientSwitchTarget.ServerUri == null)
            {
                return ClientSwitchResultCode.DownloadNotSupported;
            }

            Log.Info("No compatible client found, downloading client installer from server...");
            DownloadClientResult result;
            try
            {
                // Cancellation through ct becomes SwitchAborted, and an error reported in
                // result.Exception becomes DownloadOfClientInstallerFailed. Any other exception
                // propagates to the caller.
                result = await clientDownloader.DownloadMsiClientAsync(clientSwitchTarget.ServerUri, clientSwitchTarget.UseOldClientSwitch, ct);
                if (result.Exception is not null)
                {
                    return ClientSwitchResultCode.DownloadOfClientInstallerFailed;
                }
            }
            catch (OperationCanceledException)
            {
                return ClientSwitchResultCode.SwitchAborted;
            }

            Log.Info($"Download of client installer MSI successfully completed.");

            Log.Info("Installing new client version...");
            // The MSI service takes no token, so cancel is disabled while the installer runs. It
            // is re-enabled once ExecuteAsync returns.
            connectingControlViewModel.IsCancelEnabled = false;
            connectingControlViewModel.ConnectionDescription = Resources.LogOnPage_ClientInstallerProgress;
            var clientSwitchInstallationResult = await clientSwitchMsiService.ExecuteAsync(result.SetupPath);
            Log.Debug($"Client switch installation result is: {clientSwitchInstallationResult}");
            connectingControlViewModel.IsCancelEnabled = true;

            switch (clientSwitchInstallationResult)
            {
                case ClientSwitchInstallationResult.InstallSuccessful:
                    // Searches again because the installer has just placed a new client in one of
                    // the roots.
                    existingClientPath = fileOperations.GetCompatibleClientPathOrDefault(
                        clientInstallationPath,
                        legacyClientInstallationPath,
                        clientSwitchTarget.ProtocolVersion!,
                        clientSwitchTarget.ApplicationVersion);
                    return TrySwitchClient(existingClientPath, result.SetupPath, previousServersFilePath, serverWithAnotherProtocolVersion!, clientSwitchTarget.ProtocolVersion!);
                case ClientSwitchInstallationResult.DotNetInstallSuccessful:
                    Cleanup(result.SetupPath);
                    return ClientSwitchResultCode.NewDotNetVersionSuccessfullyInstalled;
                default:
                    Cleanup(result.SetupPath);
                    return ClientSwitchResultCode.InstallFailed;
            }
        }

        /// <summary>
        /// Compares only the major part: 6.0 passes and 5.9 does not.
        /// </summary>
        private static bool IsClientDownloadSupported(Version serverProtocolVersion)
        {
            return serverProtocolVersion.Major >= 6;
        }

        private ClientSwitchResultCode TrySwitchClient(
            string? clientPath,
            string? clientSetupPath,
            string previousServersFilePath,
            ServerData serverToLogonTo,
            Version serverProtocolVersion)
        {
            // The setup folder is removed only when a client path was found, so this branch leaves
            // the download in place.
            if (string.IsNullOrEmpty(clientPath))
            {
                Log.Warn("No compatible client found, switch failed.");
                return ClientSwitchResultCode.SwitchFailed;
            }

            Cleanup(clientSetupPath);
            StartNewClientAndShutdown(serverToLogonTo, previousServersFilePath, clientPath, serverProtocolVersion);
            return ClientSwitchResultCode.SwitchFailed; // To exit startup sequence without attempting to log in with old client
        }

        /// <summary>
        /// Hands the downloaded setup path straight to RemoveFolder.
        /// </summary>
        private void Cleanup(string? clientSetupPath)
        {
            fileOperations.RemoveFolder(clientSetupPath);
        }

        private void StartNewClientAndShutdown(
            ServerData serverToLogOnTo,
            string previousServersFilePath,
            string clientPath,
            Version serverProtocolVersion)
        {
            var startInfo = new ProcessStartInfo
            {
                FileName = clientPath,
                Arguments = GetTargetVersionArguments(serverToLogOnTo, serverProtocolVersion, previousServersFilePath)
            };

            // Ownership is released before the start, so the new process can claim the single
            // instance. If a step throws, the error is only logged and the window stays open, but
            // ownership that was already released is not taken back.
            try
            {
                singleInstanceService.ReleaseOwnership();
                processWrapper.StartInfo = startInfo;
                processWrapper.Start();
                mainWindow.Close();
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Start of new client failed: {0}", ex);
            }
        }

        /// <summary>
        /// Builds the new client's command line, which always begins with --switched so that
        /// ClientSwitchInfo reads IsSwitched as true. Example: protocol 5.0.40 gives level 2, so
        /// the values are Base64-encoded, the previous-servers path is added, and
        /// --argumentVersion=1 ends the line.
        /// </summary>
        private static string GetTargetVersionArguments(ServerData serverToLogOnTo, Version serverProtocolVersion, string? previousServersPath = null)
        {
            var argumentVersion = GetArgumentVersion(serverProtocolVersion);
            var targetArguments = "--switched";

            if (serverToLogOnTo is not null)
            {
                var serverName = serverToLogOnTo.Name;
                var userName = serverToLogOnTo.UserName;
                var password = serverToLogOnTo.Password;
                // From level 1 up, names and the password go as Base64 of their UTF-8 bytes. For
                // example, "Srv" becomes "U3J2", so spaces or quotes cannot split the unquoted
                // values.
                if (argumentVersion > 0)
                {
                    serverName = EncodeToBase64(serverName);
                    userName = EncodeToBase64(userName);
                    password = EncodeToBase64(password);
                }

                if (argumentVersion > 1 && previousServersPath is not null)
                {
                    targetArguments += " --previousServersPath=\"" + previousServersPath + "\"";
                }

                var logOnId = serverToLogOnTo.ServerId;
                var serverUri = serverToLogOnTo.AddressAndPort;
                var usesCurrentUser = serverToLogOnTo.IsUsingCurrentUser;
                var saveCredentials = serverToLogOnTo.IsSavingCredentials;

                // Booleans use the invariant culture, giving "True" or "False". A null name, user
                // or password is concatenated as empty text, so the option appears with no value.
                targetArguments += " --serverid=" + logOnId
                                 + " --addressAndPort=" + serverUri
                                 + " --isUsingCurrentUser=" + usesCurrentUser.ToString(System.Globalization.CultureInfo.InvariantCulture)
                                 + " --isSavingCredentials=" + saveCredentials.ToString(System.Globalization.CultureInfo.InvariantCulture)
                                 + " --serverName=" + serverName
                                 + " --userName=" + userName
                                 + " --password=" + password;
            }

            // Level 0 omits this option entirely, leaving plain-text values for the receiving
            // client.
            if (argumentVersion > 0)
            {
                targetArguments += " --argumentVersion=" + ArgumentVersion;
            }

            return targetArguments;
        }

        private static int GetArgumentVersion(Version serverProtocolVersion)
        {
            if (serverProtocolVersion.CompareTo(new Version(5, 0, 34)) > 0)
            {
                return 2;
            }
            if (serverProtocolVersion.CompareTo(new Version(5, 0, 21)) > 0)
            {
                return 1;
            }
            return 0;
        }

        private static string? EncodeToBase64(string? argument)
        {
            // Passing null through lets the argument builder handle missing credentials without
            // throwing.
            if (argument is null)
            {
                return null;
            }

            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(argument));
        }
    }
}
