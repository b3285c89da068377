/*
 * Copies each deployment bundle's state files and manifest into the system report.
 * AddToReportAsync lists the bundle folders through TryGetBundleDirectories, starts
 * AddBundleFileAsync for every folder, and combines the resulting tasks with Task.WhenAll. For
 * each bundle, the log and JSON files from its state subfolder and its manifest are copied
 * concurrently through the injected IFileSystemOperations into TelvonexConnect\<bundle name>. If
 * the bundle root is missing or cannot be listed, a warning is logged and nothing is copied.
 */
namespace AcsSystemReport.Private.Plugins.TelvonexConnect
{
	using global::Telvonex.Core.Logging;

	using global::Telvonex.SystemReport;
	using global::Telvonex.SystemReport.Utilities;

	using System;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;

	using global::CA.Core.DeploymentAgent;

	using global::SystemReport.Private;

	[ServerInformation]
	public class BundlesFilesPlugin : ISystemReportPlugin
	{
		private const string AgentDestinationDir = "TelvonexConnect";
		private readonly IFileSystemOperations fileSystemOperations;

		public BundlesFilesPlugin(IFileSystemOperations fileSystemOperations)
		{
			this.fileSystemOperations = fileSystemOperations;
		}

		public Task AddToReportAsync(string destinationFolder, CancellationToken ct)
		{
			// This warning is logged both when the bundle root does not exist and when listing
			// fails, where TryGetBundleDirectories has already logged the exception.
			if (!TryGetBundleDirectories(out var bundleDirectories))
			{
				Log.Warn("Failed to add TELVONEX Connect bundle files: failed to get source directories");
				return Task.CompletedTask;
			}

			var directories = bundleDirectories.Select(p => new DirectoryInfo(p));

			return Task
				.WhenAll(directories.Select(dir => AddBundleFileAsync(destinationFolder, dir, ct)));
		}

		/// <summary>
		/// Mirrors one bundle under TelvonexConnect\&lt;bundle name&gt; in the report, with state
		/// files and the manifest side by side.
		/// </summary>
		private Task AddBundleFileAsync(
			string destinationFolder,
			DirectoryInfo bundleDirectoryInfo,
			CancellationToken ct)
		{
			const string platformAgentDestinationDir = AgentDestinationDir;
			// For a bundle folder named Foo this gives TelvonexConnect\Foo, relative to the report
			// folder.
			var pathWithinSystemReport = Path.Combine(platformAgentDestinationDir, bundleDirectoryInfo.Name);

			var bundleDirString = bundleDirectoryInfo.FullName;

			// This call creates the destination folder synchronously before it returns, so it must
			// stay ahead of the manifest copy below, whose target is in that same folder.
			var addStateFilesTask = AddFilesInFolderAsync(
				Path.Combine(bundleDirString, DeploymentAgentConstants.BundleStateDirectoryName),
				destinationFolder,
				pathWithinSystemReport,
				ct);

			var copyBundleManifestTask = fileSystemOperations.CopyFileAsync(
				Path.Combine(bundleDirString, DeploymentAgentConstants.BundleManifestFileName),
				Path.Combine(destinationFolder, Path.Combine(pathWithinSystemReport, DeploymentAgentConstants.BundleManifestFileName)),
				true,
				ct);

			return Task.WhenAll(addStateFilesTask, copyBundleManifestTask);
		}

		/// <summary>
		/// Despite its name, sourceFile receives the folder whose matching files are copied.
		/// </summary>
		private Task AddFilesInFolderAsync(
			string sourceFile,
			string systemReportPath,
			string pathWithinSystemReport,
			CancellationToken ct)
		{
			var destPath = Path.Combine(systemReportPath, pathWithinSystemReport);
			fileSystemOperations.CreateDirectoryIfNotExists(destPath);
			return fileSystemOperations.CopyFilesAsync(sourceFile, destPath, LogOrJsonFileRegex.Get, ct);
		}

		/// <summary>
		/// Returns false with results set to null when the root is absent or listing fails with an
		/// I/O or permission error; any other exception propagates.
		/// </summary>
		private static bool TryGetBundleDirectories(out string[] results)
		{
			results = null;
			if (!Directory.Exists(Locations.BundlesSourceDirectory))
			{
				return false;
			}

			try
			{
				results = Directory.GetDirectories(Locations.BundlesSourceDirectory);
				return true;
			}
			catch (IOException exception)
			{
				Log.Warn($"Could not get bundle directories: {exception}");
				return false;
			}
			catch (UnauthorizedAccessException exception)
			{
				Log.Warn($"Could not get bundle directories, user lacks permissions: {exception}");
				return false;
			}
		}
	}
}
