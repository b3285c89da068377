/*
 * Collects Telvonex Connect deployment-agent diagnostics into a system report folder.
 * AddToReportAsync first copies log and JSON files from the agent folder in shared application
 * data, then from the state subfolder of each bundle. The injected file-system operations create
 * the target folders and copy the filtered files. Nothing is copied when the agent folder is
 * missing, and bundles are skipped when the bundles folder is missing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Globalization;
using System.IO;
using System.Linq;
using Telvonex.SystemReport;
using Telvonex.SystemReport.Utilities;

namespace AcsSystemReport.Private.Plugins
{
	/// <summary>
	/// A plugin to copy Telvonex Connect files into the system report.
	/// </summary>
    [SystemReport.Private.ServerInformation]
    public class TelvonexConnectFilesPlugin : ISystemReportPlugin
    {
		static readonly string DeploymentAgentSourceDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Telvonex Communications", "TELVONEX Connect", "Deployment Agent");
		static readonly string BundlesDir = Path.Combine(DeploymentAgentSourceDir, "bundles");
		/// <summary>
		/// The {0} placeholder takes a bundle folder name, so bundle "abc" gives bundles\abc\state.
		/// </summary>
		static readonly string AgentStateDir = Path.Combine(BundlesDir, "{0}", "state");

		const string DeploymentAgentDestinationDir = "TelvonexConnect\\DeploymentAgent";
		/// <summary>
		/// Relative to the report folder; {0} takes the same bundle name, so bundle "abc" lands in
		/// TelvonexConnect\abc.
		/// </summary>
		const string AgentDestinationDir = "TelvonexConnect\\{0}";

        private readonly IFileSystemOperations fileSystemOperations;
		/// <summary>
		/// Copy filter: matches names containing ".log" or ".log.&lt;digits&gt;", such as
		/// "agent.log.2", or ending in ".json", ignoring case.
		/// </summary>
		private readonly Regex logOrJsonFileRegex = new Regex(@".*\.log(\.[0-9]+)?|.*\.json$", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

		public TelvonexConnectFilesPlugin(IFileSystemOperations fileSystemOperations)
		{
            this.fileSystemOperations = fileSystemOperations;
		}

		public async Task AddToReportAsync(string destinationFolder, CancellationToken ct)
		{
			if (!Directory.Exists(DeploymentAgentSourceDir))
				return;

			await AddFilesInFolderAsync(DeploymentAgentSourceDir, destinationFolder, DeploymentAgentDestinationDir, ct);

			if (!Directory.Exists(BundlesDir))
				return;

			// Add all agent folders in bundles
			var agentDirectories = Directory.GetDirectories(BundlesDir).Select(p => new DirectoryInfo(p).Name);

			foreach (var agentDirectory in agentDirectories)
			{
				await AddFilesInFolderAsync(string.Format(CultureInfo.InvariantCulture, AgentStateDir, agentDirectory), destinationFolder, string.Format(CultureInfo.InvariantCulture, AgentDestinationDir, agentDirectory), ct);
			}
		}

		private async Task AddFilesInFolderAsync(string sourceDirectory, string systemReportPath, string pathWithinSystemReport, CancellationToken ct)
		{
			var destinationPath = Path.Combine(systemReportPath, pathWithinSystemReport);

			// The target folder is created first so the copy has somewhere to write.
			fileSystemOperations.CreateDirectoryIfNotExists(destinationPath);
			await fileSystemOperations.CopyFilesAsync(sourceDirectory, destinationPath, logOrJsonFileRegex, ct);
		}
	}
}
