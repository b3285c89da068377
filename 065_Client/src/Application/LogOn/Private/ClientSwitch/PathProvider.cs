/*
 * Derives two install roots from the application assembly directory: the client installation path
 * is its parent, and the legacy path is the parent of that. Each value is computed on first access
 * and then cached. A null at any level passes through as null without calling the directory
 * utilities.
 */
using CA.Core.ApplicationSettings;
using CA.Core.FileSystem;
using System;
using CA.Core.IO;

namespace Client.Application.LogOn.Private.ClientSwitch
{
    internal class PathProvider : IPathProvider
    {
        private readonly IDirectoryUtilities directoryUtilities;
        private readonly Lazy<string?> clientInstallationPath;
        private readonly Lazy<string?> legacyClientInstallationPath;

        public PathProvider(IDirectoryUtilities directoryUtilities, ILocations locations)
        {
            this.directoryUtilities = directoryUtilities;
            var assemblyDirectory = locations.ApplicationAssemblyDirectory;
            clientInstallationPath = new Lazy<string?>(() => GetParent(assemblyDirectory));
            // Reading the legacy path forces the client path first. For example, an assembly
            // directory C:\A\B\C gives C:\A\B and then C:\A.
            legacyClientInstallationPath = new Lazy<string?>(() => GetParent(clientInstallationPath.Value));
        }

        public string? ClientInstallationPath => clientInstallationPath.Value;

        public string? LegacyClientInstallationPath => legacyClientInstallationPath.Value;

        private string? GetParent(string? path)
        {
            return path != null ? directoryUtilities.GetParentFullName(path) : null;
        }
    }
}
