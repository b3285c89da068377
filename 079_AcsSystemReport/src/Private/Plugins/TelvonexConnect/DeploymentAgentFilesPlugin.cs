/*
 * Copies the deployment agent's log and JSON files into the report, and defines the file-name
 * filter that the bundle plugin also uses.
 */
namespace AcsSystemReport.Private.Plugins.TelvonexConnect
{
	using global::Telvonex.SystemReport;
	using global::Telvonex.SystemReport.Utilities;

	using System.IO;
	using System.Text.RegularExpressions;
	using System.Threading;
	using System.Threading.Tasks;

	using global::CA.Core.DeploymentAgent;

	using global::SystemReport.Private;

	[ServerInformation]
	public class DeploymentAgentFilesPlugin : ISystemReportPlugin
	{
		/// <summary>
		/// Nested under the same TelvonexConnect folder the bundle plugin writes to, so the agent
		/// files sit beside the bundle folders.
		/// </summary>
		private const string DeploymentAgentDestinationDir = @"TelvonexConnect\DeploymentAgent";
		private readonly IFileSystemOperations fileSystemOperations;

		public DeploymentAgentFilesPlugin(IFileSystemOperations fileSystemOperations)
		{
			this.fileSystemOperations = fileSystemOperations;
		}

		/// <summary>
		/// Does nothing when the agent directory is absent. Otherwise copies its log and JSON files
		/// into TelvonexConnect\DeploymentAgent.
		/// </summary>
		public Task AddToReportAsync(string destinationFolder, CancellationToken ct)
		{
			if (!Directory.Exists(Locations.DeploymentAgentSourceDirectory))
			{
				return Task.CompletedTask;
			}

			var destPath = Path.Combine(destinationFolder, DeploymentAgentDestinationDir);
			fileSystemOperations.CreateDirectoryIfNotExists(destPath);
			return fileSystemOperations.CopyFilesAsync(Locations.DeploymentAgentSourceDirectory, destPath, LogOrJsonFileRegex.Get, ct);
		}
	}

	internal static class LogOrJsonFileRegex
	{
		/// <summary>
		/// Accepts names such as agent.log, agent.log.3 or State.JSON, in any letter case; each
		/// read of Get builds a new Regex instance.
		/// </summary>
		internal static Regex Get => new Regex(@".*\.log(\.[0-9]+)?|.*\.json$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
	}
}
