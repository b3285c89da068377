/*
 * Switches the running client to one whose protocol version equals the server's. It first looks in
 * sibling install folders for a matching client. If none is found, it downloads the setup over
 * HTTP into a temp folder, runs it silently and searches again. When a match exists, it launches
 * that client with the logon details as command-line arguments and closes the main window. The
 * installer exit code decides the outcome, and cancellation is honoured only during the download,
 * since the cancel button is disabled while the installer runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Client.Application.ApplicationWindow;
using Client.Configuration.Application.Settings.Servers;
using Client.Properties;
using CA.Core.ApplicationSettings;
using Client.Application.LogOn.Private.ClientSwitch;

namespace Client.Application.LogOn.Private.UI
{
    public class ClientSwitcher : IClientSwitcher
    {
        private const string HttpScheme = "http";
        private const string ClientFolder = "Client ";
        private const string AcsClientExecutable = "AcsClient.exe";
        private const string ProtocolVersionFileName = "Protocol.txt";
        private const string ClientSetupLocation = "/Acs/Setup/Setup.exe";
        private const string AcsClientSetupName = "AcsSetup.exe";
        /// <summary>
        /// Undefined stays as the result when running the installer throws before any code is
        /// returned; the other values are exit codes read back from the setup process.
        /// </summary>
        private const int Undefined = -1;
        private const int InstallSuccessful = 0;
        private const int DotNetInstallSuccessful = 100;
        private const int FirewallError = 101;
        private const int DotNetInstallationRequired = 102;
        private const int ArgumentVersion = 1;
        private readonly IConnectingControlViewModel connectingControlViewModel;
        private readonly IMainWindow mainWindow;
        private readonly IClientInstaller clientInstaller;
        private readonly IServerDefaultValues serverDefaultValues;

        public ClientSwitcher(
            IConnectingControlViewModel connectingControlViewModel,
            IMainWindow mainWindow,
            IClientInstaller clientInstaller,
            IServerDefaultValues serverDefaultValues)
        {
            this.connectingControlViewModel = connectingControlViewModel;
            this.mainWindow = mainWindow;
            this.clientInstaller = clientInstaller;
            this.serverDefaultValues = serverDefaultValues;
            // Routes the installer's own log text into the application log.
            clientInstaller.SetLogAction(text => Log.Info(text));
        }

        public async Task<ClientSwitchResultCode> SwitchClientAsync(ServerData serverToLogonTo, LogOnResult logOnResult, CancellationToken ct)
        {
            string entryAssemblyPath = System.Reflection.Assembly.GetEntryAssembly().Location;
            string clientFolder = System.IO.Directory.GetParent(entryAssemblyPath).FullName;
            // With the running client in <root>\Client X\, the root is the folder that holds every
            // installed client version, and it is the folder the search scans.
            string rootInstallPath = System.IO.Directory.GetParent(clientFolder).FullName;
            string compatibleClientPath = TryGetCompatibleClientPath(rootInstallPath, logOnResult);
            if (!string.IsNullOrEmpty(compatibleClientPath))
            {
                Log.Info("Compatible client found, initiating client switch.");
                StartNewClientAndShutdown(serverToLogonTo, compatibleClientPath, logOnResult.ServerProtocolVersion);
                // Returns SwitchFailed whether or not the launch succeeded; a successful launch
                // has already closed the main window.
                return ClientSwitchResultCode.SwitchFailed;
            }

            Log.Info("No compatible client found, downloading client installer from server...");
            string clientSetupPath;
            try
            {
                clientSetupPath = await DownloadClientInstallerFromServerAsync(serverToLogonTo, ct);
                Log.Info("Download of client installer succesfully completed.");
            }
            catch (OperationCanceledException)
            {
                // Cancellation maps to SwitchAborted, and the download method has already deleted
                // the temp folder.
                return ClientSwitchResultCode.SwitchAborted;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Any other non-fatal download error maps to DownloadOfClientInstallerFailed,
                // after the download method has logged it and removed the temp folder.
                return ClientSwitchResultCode.DownloadOfClientInstallerFailed;
            }

            Log.Info("Installing new client version...");
            // The user cannot cancel while setup runs, because InstallClientAsync takes no token.
            // The flag is restored afterwards whatever the exit code.
            connectingControlViewModel.IsCancelEnabled = false;
            int exitCode = await InstallClientAsync(clientSetupPath);
            connectingControlViewModel.IsCancelEnabled = true;

            // Example: exit code 0 or 101 leads to a new search and launch. 100 deletes the setup
            // and reports that a restart is needed. -1, 102 or any other code deletes the setup
            // and reports InstallFailed.
            switch (exitCode)
            {
                case InstallSuccessful:
                    //the client version has been changed, must attempt to start a new version of the client.
                    compatibleClientPath = TryGetCompatibleClientPath(rootInstallPath, logOnResult);
                    return TrySwitchClient(compatibleClientPath, clientSetupPath, serverToLogonTo, logOnResult.ServerProtocolVersion);

                case DotNetInstallSuccessful:
                    //dot net has been installed or updated, require app restart before continue
                    Cleanup(clientSetupPath);
                    return ClientSwitchResultCode.NewDotNetVersionSuccessfullyInstalled;

                case FirewallError:
                    Log.Warn("Client setup completed with firewall errors.");
                    //A client version with the equal protocol version as the server should be installed, attempt to restart the client
                    compatibleClientPath = TryGetCompatibleClientPath(rootInstallPath, logOnResult);
                    return TrySwitchClient(compatibleClientPath, clientSetupPath, serverToLogonTo, logOnResult.ServerProtocolVersion);

                default:
                    Cleanup(clientSetupPath);
                    return ClientSwitchResultCode.InstallFailed;
            }
        }

        /// <summary>
        /// With no matching client it returns before Cleanup, so the downloaded setup stays in
        /// place. Otherwise it deletes the setup folder first and then launches the client.
        /// </summary>
        private ClientSwitchResultCode TrySwitchClient(string clientPath, string clientSetupPath, ServerData serverToLogonTo, Version serverProtocolVersion)
        {
            if (string.IsNullOrEmpty(clientPath))
            {
                Log.Warn("No compatible client found, switch failed.");
                return ClientSwitchResultCode.SwitchFailed;
            }

            Cleanup(clientSetupPath);
            StartNewClientAndShutdown(serverToLogonTo, clientPath, serverProtocolVersion);
            return ClientSwitchResultCode.SwitchFailed;
        }

        private static void Cleanup(string clientSetupPath)
        {
            RemoveTempFileAndFolder(clientSetupPath);
        }

        /// <summary>
        /// Deletes the whole parent folder recursively, which is the GUID temp folder created for
        /// the download. Null or empty paths are ignored, and deletion failures are only logged.
        /// </summary>
        private static void RemoveTempFileAndFolder(string tempFilePath)
        {
            if (string.IsNullOrEmpty(tempFilePath))
                return;

            try
            {
                string path = Path.GetDirectoryName(tempFilePath);
                if (path != null)
                    Directory.Delete(path, true);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Failed to remove downloaded installer after use: {0}", e);
            }
        }

        /// <summary>
        /// Takes the root install path and iterates through all the surrounding Client versions present.
        /// </summary>
        /// <returns>The acs client client path if a compatible version is found, otherwise null.</returns>
        private static string TryGetCompatibleClientPath(string rootInstallPath, LogOnResult logOnResult)
        {

            Version serverProtocolVersion = logOnResult.ServerProtocolVersion;
            Log.Debug("The server protocol version is {0}", serverProtocolVersion);

            // Only subfolders whose full path contains "Client " (with the trailing space) are
            // considered. The first one whose parsed version equals the server's wins, in the
            // order GetDirectories returns them.
            string[] clientFolders = Directory.GetDirectories(rootInstallPath);
            foreach (string clientFolder in clientFolders.Where(folder => folder.Contains(ClientFolder)))
            {
                Version clientProtocolVersion = TryParseProtocolVersion(clientFolder);
                if (clientProtocolVersion == null)
                {
                    continue;
                }

                // Version equality compares every component, so 5.3.5 does not equal 5.3.5.0. A
                // folder without a readable version is skipped.
                if (serverProtocolVersion == clientProtocolVersion)
                {
                    string cliendPath = Path.Combine(clientFolder, AcsClientExecutable);
                    Log.Info("Compatible client with path {0} found", cliendPath);
                    return cliendPath;
                }
            }
            return null;
        }

        private static Version TryParseProtocolVersion(string clientFolder)
        {
            string protocolVersionFile = Path.Combine(clientFolder, ProtocolVersionFileName);
            // A missing file is logged and treated as having no version, not as an error.
            if (!File.Exists(protocolVersionFile))
            {
                Log.Warn("Protocol version file {0} does not exist!", protocolVersionFile);
                return null;
            }
            try
            {
                string fileContent = File.ReadAllText(protocolVersionFile);

                // the return value of ProtocolVersion is assumed to be of format: [Version("5.3.5")]
                const string regexPattern = @".*ProtocolVersion.*\(""(?<protocolVersion>[^)""]*).*\]";
                // The .* parts do not cross line breaks, so ProtocolVersion, the quoted value and
                // the closing bracket must share one line. Example: [ProtocolVersion("5.3.5")]
                // captures 5.3.5.
                Regex regex = new Regex(regexPattern, RegexOptions.Multiline);
                MatchCollection matchCollection = regex.Matches(fileContent);
                // Zero matches and several matches both count as no version. A malformed capture
                // makes Version.Parse throw, which the catch turns into null as well.
                if (matchCollection.Count == 1)
                {
                    string clientProtocolVersionString = matchCollection[0].Result("${protocolVersion}");
                    Log.Debug("The parsed protocol version of the installed client is {0}", clientProtocolVersionString);
                    return Version.Parse(clientProtocolVersionString);
                }
                Log.Warn("No protocol version info found!");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Protocol version file could not be read {0}", e);
            }
            return null;
        }

        private async Task<string> DownloadClientInstallerFromServerAsync(ServerData serverToLogOnTo, CancellationToken ct)
        {
            // A null Port falls back to the default remoting base port, and the setup URL is built
            // from the address, that port and the fixed setup location.
            int port = serverToLogOnTo.Port ?? serverDefaultValues.DefaultRemotingBasePort;
            Uri uri = new UriBuilder(HttpScheme, serverToLogOnTo.Address, port, ClientSetupLocation).Uri;
            // A fresh GUID-named folder lets cleanup remove the whole folder without touching
            // other temp files.
            string tempFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(tempFolder);
            string clientSetupPath = Path.Combine(tempFolder, AcsClientSetupName);
            Log.Debug("Temp file path is {0}", clientSetupPath);

            connectingControlViewModel.ConnectionDescription = Resources.LogOnPage_DownloadOfInstallerProgress;
            // A cancellation requested before this point throws here, before the download starts,
            // so the caller receives OperationCanceledException directly.
            ct.ThrowIfCancellationRequested();

            using (WebClient webClient = new WebClient())
            {
                try
                {
                    // Both cancellation and other errors delete the temp folder and rethrow, so
                    // SwitchClientAsync chooses the result code from the exception type.
                    await webClient.DownloadFileTaskAsync(uri, clientSetupPath).WithCancellation(ct);
                }
                catch (OperationCanceledException)
                {
                    Log.Info("Download of client installer file was canceled.");
                    RemoveTempFileAndFolder(clientSetupPath);
                    throw;
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn("Download of installer failed: {0}", e);
                    RemoveTempFileAndFolder(clientSetupPath);
                    throw;
                }
            }
            return clientSetupPath;
        }

        private async Task<int> InstallClientAsync(string clientSetupPath)
        {
            connectingControlViewModel.ConnectionDescription = Resources.LogOnPage_ClientInstallerProgress;

            // Runs the setup silently, with no reboot and no message boxes, accepting the EULA and
            // selecting the client type and component.
            string arguments = @"/VERYSILENT /NORESTART /SUPPRESSMSGBOXES /EULA=ACCEPT /TYPE=Client /COMPONENTS=""pribevo_client"" /MultiClient";
            // StartProcess waits for the setup to exit, so the work runs on a pool thread and does
            // not block the awaiting caller.
            int exitCode = await Task.Run(() =>
            {
                int installerExitCode = Undefined;
                try
                {
                    installerExitCode = clientInstaller.Run(clientSetupPath, arguments);
                    Log.Debug("The exit code of the installer process was: {0}", installerExitCode);

                    // Code 102 triggers a second run through StartProcess with /InstallDotNet
                    // appended, and its exit code replaces the first.
                    if (installerExitCode == DotNetInstallationRequired)
                    {
                        // Installer needs to install .net, this can not be done in a hidden thread...
                        // Issue command again with attribute: will install .net in process of installer, which give better user experience
                        Log.Debug("Installer needs to install .net, running in client process");
                        arguments = $"{arguments} /InstallDotNet";
                        installerExitCode = StartProcess(clientSetupPath, arguments);
                        Log.Debug("The exit code (second try) of the installer process was: {0}", installerExitCode);
                    }
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    // On an exception the last assigned code is returned: -1 if the first run
                    // threw, or 102 if the second run threw. Both end as InstallFailed.
                    Log.Warn("Install of client failed: {0}", e);
                }

                return installerExitCode;
            });

            return exitCode;
        }

        /// <summary>
        /// Process.Start is followed by closing the main window. If the start throws, a warning is
        /// logged and the current client stays open.
        /// </summary>
        private void StartNewClientAndShutdown(ServerData serverToLogOnTo, string clientPath, Version serverProtocolVersion)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = clientPath,
                Arguments = GetTargetVersionArguments(serverToLogOnTo, serverProtocolVersion)
            };

            try
            {
                Process.Start(startInfo);
                mainWindow.Close();
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Start of new client failed: {0}", e);
            }
        }

        private static int StartProcess(string setupPath, string arguments)
        {
            using (Process process = Process.Start(setupPath, arguments))
            {
                if (process == null)
                {
                    // Process.Start can return null when no new process is started. The exception
                    // is caught in InstallClientAsync, and the exit code stays at 102.
                    throw new FormatException("Failed to start process " + setupPath);
                }
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private static string GetTargetVersionArguments(ServerData serverToLogOnTo, Version serverProtocolVersion)
        {
            ServerId serverId = serverToLogOnTo.ServerId;
            string addressAndPort = serverToLogOnTo.AddressAndPort;
            string isUsingCurrentUser = serverToLogOnTo.IsUsingCurrentUser.ToString();
            string isSavingCredentials = serverToLogOnTo.IsSavingCredentials.ToString();
            //if all servers are upgraded default(old) value is sent, which can be changed if the communication of a new client fails using the default value.
            int argumentVersion = 0;
            // Example: a server at 5.0.21 or older gets plain arguments, while 5.0.22 or newer
            // gets Base64 text plus --argumentVersion=1.
            if (serverProtocolVersion.CompareTo(new Version(5, 0, 21)) > 0) //5.0.22 <= StandardVersion
            {
                argumentVersion = 1; // from version  5.0.22, argumentVersion 1 is used, the difference between the versions is that the string arguments are base64 encoded
            }
            string serverName = serverToLogOnTo.Name;
            string userName = serverToLogOnTo.UserName;
            string password = serverToLogOnTo.Password;
            if (argumentVersion > 0)
            {
                // Encodes the UTF-8 bytes as Base64, so "abc" becomes "YWJj"; a null value stays
                // null.
                serverName = EncodeToBase64(serverName);
                userName = EncodeToBase64(userName);
                password = EncodeToBase64(password);
            }

            // A null name, user or password is concatenated as an empty string.
            string arguments = "--switched" +
                               " --serverid=" + serverId +
                               " --addressAndPort=" + addressAndPort +
                               " --isUsingCurrentUser=" + isUsingCurrentUser +
                               " --isSavingCredentials=" + isSavingCredentials +
                               " --serverName=" + serverName +
                               " --userName=" + userName +
                               " --password=" + password;
            if (argumentVersion > 0)
            {
                // Appends the constant ArgumentVersion, which equals the local value 1 in this
                // branch.
                arguments += " --argumentVersion=" + ArgumentVersion;
            }

            return arguments;
        }

        private static string EncodeToBase64(string argument)
        {
            if (argument == null)
                return null;
            byte[] textBytes = Encoding.UTF8.GetBytes(argument);
            return Convert.ToBase64String(textBytes);
        }
    }
}
