/*
 * Finds an installed client whose versions are compatible with the server, and removes a
 * downloaded installer's folder. GetCompatibleClientPathOrDefault scans the subfolders of the
 * install path and the legacy path and keeps those whose path contains "Client ". For each one it
 * reads a protocol version from Protocol.txt with a regex and an application version from the file
 * version of AcsClient.exe. It returns the executable path of the first folder that
 * AcsVersions.AreCompatible accepts. A folder whose versions can't be read is skipped with a
 * warning, and null means that no folder matched.
 */
using Telvonex.Core.Logging;
using CA.Core.FileSystem;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using WindowsClientApi.Common.Versions;
using CA.Core.IO;

namespace Client.Application.LogOn.Private.ClientSwitch
{
    internal class FileOperations : IFileOperations
    {
        /// <summary>
        /// The trailing space is part of the pattern, and the pattern is matched as an ordinal,
        /// case-sensitive substring of each entry returned by GetDirectories.
        /// </summary>
        private const string ClientFolder = "Client ";
        private const string AcsClientExecutable = "AcsClient.exe";
        private const string ProtocolVersionFileName = "Protocol.txt";

        private readonly IDirectoryWrapper directoryWrapper;
        private readonly IDirectoryUtilities directoryUtilities;
        private readonly IFileWrapper fileWrapper;
        private readonly IFileVersionUtilities fileVersionUtilities;

        public FileOperations(IDirectoryWrapper directoryWrapper, IDirectoryUtilities directoryUtilities, IFileWrapper fileWrapper, IFileVersionUtilities fileVersionUtilities)
        {
            this.directoryWrapper = directoryWrapper;
            this.directoryUtilities = directoryUtilities;
            this.fileWrapper = fileWrapper;
            this.fileVersionUtilities = fileVersionUtilities;
        }

        /// <summary>
        /// This deletes the whole directory that contains the setup file, not just the file. A
        /// failure is only logged, so callers never see an error from this method.
        /// </summary>
        public void RemoveFolder(string clientSetupPath)
        {
            var installerFolder = Path.GetDirectoryName(clientSetupPath);
            if (!directoryUtilities.TryRemoveDirectory(installerFolder))
            {
                Log.Warn("Failed to remove downloaded installer after use.");
            }
        }

        public string? GetCompatibleClientPathOrDefault(string installPath, string? legacyInstallPath, Version serverProtocolVersion, Version serverApplicationVersion)
        {
            Log.Debug("The server protocol version is {0}", serverProtocolVersion);
            Log.Debug("The server application version is {0}", serverApplicationVersion);

            var folders = directoryWrapper.GetDirectories(installPath);
            var legacyClientFolders = directoryWrapper.GetDirectories(legacyInstallPath);

            // Install-path folders come before legacy folders, in the order the wrapper returns
            // them, and the first compatible folder wins.
            foreach (var clientFolder in folders.Concat(legacyClientFolders).Where(folder => folder.Contains(ClientFolder, StringComparison.Ordinal)))
            {
                var protocolVersion = TryParseProtocolVersion(clientFolder);
                var applicationVersion = TryParseApplicationVersion(clientFolder);

                // Both versions are needed for the compatibility check, so a folder with only one
                // readable version is skipped.
                if (protocolVersion is null || applicationVersion is null)
                {
                    Log.Warn($"Couldn't parse version of client. Path: {clientFolder}");
                    continue;
                }

                if (AcsVersions.AreCompatible(serverApplicationVersion, serverProtocolVersion, applicationVersion, protocolVersion))
                {
                    var pathToCompatibleClient = Path.Combine(clientFolder, AcsClientExecutable);
                    Log.Info("Compatible client with path {0} found", pathToCompatibleClient);
                    return pathToCompatibleClient;
                }
                else
                {
                    Log.Debug($"Found client which is not compatible. Path: {clientFolder}");
                    continue;
                }
            }

            Log.Debug($"Couldn't find a compatible client path.");
            return null;
        }

        private Version? TryParseProtocolVersion(string clientFolder)
        {
            var protocolVersionFilePath = Path.Combine(clientFolder, ProtocolVersionFileName);
            if (!fileWrapper.Exists(protocolVersionFilePath))
            {
                Log.Warn("Protocol version file {0} does not exist!", protocolVersionFilePath);
                return null;
            }

            try
            {
                var content = fileWrapper.ReadAllText(protocolVersionFilePath);
                // The pattern needs, on one line, "ProtocolVersion", then ("", then a captured run
                // of characters other than ) or ", and later a ]. For example, [assembly:
                // ProtocolVersion("3.2.1")] captures 3.2.1. Because . does not match a newline,
                // each match stays within one line.
                var regex = new Regex(@".*ProtocolVersion.*\(""(?<protocolVersion>[^)""]*).*\]", RegexOptions.Multiline);
                var protocolVersionMatches = regex.Matches(content);
                // Exactly one match is accepted, so a file with zero matches or with several
                // matches yields null.
                if (protocolVersionMatches.Count == 1)
                {
                    var protocolVersion = protocolVersionMatches[0].Result("${protocolVersion}");
                    Log.Debug("The parsed protocol version of the installed client is {0}", protocolVersion);
                    // Text that Version.Parse rejects throws, and the catch below turns that into
                    // null when IsNotFatal holds.
                    return Version.Parse(protocolVersion);
                }
                else
                {
                    Log.Warn("No protocol version info found!");
                }
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn("Protocol version file could not be read {0}", exception);
            }

            return null;
        }

        private Version? TryParseApplicationVersion(string clientFolder)
        {
            var clientApplicationPath = Path.Combine(clientFolder, AcsClientExecutable);
            if (!fileWrapper.Exists(clientApplicationPath))
            {
                Log.Warn("Application executable {0} does not exist!", clientApplicationPath);
                return null;
            }

            try
            {
                // When TryGetInfoForFile fails, the empty string sends control to the "missing"
                // warning instead of the Version constructor.
                var version = fileVersionUtilities.TryGetInfoForFile(clientApplicationPath, out var versionInfo) ? versionInfo.FileVersion : string.Empty;
                if (!string.IsNullOrEmpty(version))
                {
                    Log.Debug("The parsed application version of the installed client is {0}", version);
                    return new Version(version!);
                }
                else
                {
                    Log.Warn("Client application version is missing for {0}", clientApplicationPath);
                }
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn("Client application version could not be read {0}", exception);
            }

            return null;
        }
    }
}
