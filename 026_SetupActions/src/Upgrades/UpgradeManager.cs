using System;
using System.Collections.Generic;
using Telvonex.Core.Logging;
using Log = Telvonex.Core.Logging.Log;

namespace SetupActions.Upgrades
{
	/// <summary>
	/// Runs the registered steps one after another, from the stored version up to nextVersion, and
	/// only then saves nextVersion.
	/// </summary>
	public class UpgradeManager : IUpgradeManager
	{
		private readonly IVersionNumberStorage versionNumberStorage;
		private readonly VersionNumberType versionNumberType;
		private readonly int nextVersion;

		private readonly Dictionary<int, UpgradeEdge> edges = new Dictionary<int, UpgradeEdge>();
		
		public UpgradeManager(IVersionNumberStorage versionNumberStorage, VersionNumberType versionNumberType, int nextVersion)
		{
			this.versionNumberStorage = versionNumberStorage;
			this.versionNumberType = versionNumberType;
			this.nextVersion = nextVersion;
		}

		public void PerformUpgrade()
		{
			// An install with no stored version is taken to be at version 1, so it goes through
			// every step from 1 onward.
			var fromVersion = versionNumberStorage.GetVersion(versionNumberType, defaultValue: 1);

			Log.Info("Upgrade from version {0} to {1}.", fromVersion, nextVersion);
			PerformUpgrade(fromVersion, nextVersion);
			
			// This is only reached when every step has finished. If a step throws, the old version
			// stays stored and the next run starts again from it.
			versionNumberStorage.SetVersion(nextVersion, versionNumberType);
		}

		public void AddTransition(int fromVersion, int nextVersion, VersionBase transition)
		{
			var edge = new UpgradeEdge
			{
				FromVersion = fromVersion,
				ToVersion = nextVersion,
				Transition = transition
			};

			// Each version has at most one outgoing step. Registering the same fromVersion twice
			// replaces the earlier step.
			edges[fromVersion] = edge;
		}

		private void PerformUpgrade(int fromVersion, int nextVersion)
		{
			var path = FindUpgradePath(fromVersion, nextVersion);

			var currentVersion = fromVersion;
			foreach (var edge in path)
			{
				// Every step is given the same overall start and target, plus the version the path
				// has reached. For example, going from 2 to 5 gives currentVersion 2, then 3, then
				// 4.
				edge.Transition.Upgrade(fromVersion, nextVersion, currentVersion);

				currentVersion = edge.ToVersion;
			}
		}

		/// <summary>
		/// It is not the function of the DAG representation to find the shortest path, as
		/// there is no shortests path between two vertices in the DAG.
		/// In fact, the following DAG illustrates it:
		///
		/// fromVersion --> fromVersion + 1 --> ... --> fromVersion + 9 --> nextVersion <-- fromVersion + 10 <-- ... <-- fromVersion + 20
		///
		/// To upgrade from a certain version number we have to go through all the versions in the DAG in
		/// between. The DAG function is to warn us when we have a programmer error so the users
		/// don't experience an error caused by the registry upgrade.
		/// </summary>
		private IList<UpgradeEdge> FindUpgradePath(int fromVersion, int nextVersion)
		{
			var upgradePath = new List<UpgradeEdge>();

			var currentVersion = fromVersion;
			while (currentVersion != nextVersion)
			{
				// A missing step from currentVersion throws KeyNotFoundException. So does a path
				// that jumps past nextVersion, because it then looks up versions beyond it.
				var edgeFromCurrentVersion = edges[currentVersion];

				// UpgradeEdge is a struct, so Contains compares field values. A cycle is caught
				// when an edge comes up a second time.
				if (upgradePath.Contains(edgeFromCurrentVersion))
				{
					throw new InvalidOperationException("Visiting the same node twice.");
				}

				upgradePath.Add(edgeFromCurrentVersion);

				currentVersion = edgeFromCurrentVersion.ToVersion;
			}

			return upgradePath;
		}

		internal struct UpgradeEdge
		{
			public int FromVersion { get; set; }
			public int ToVersion { get; set; }
			public VersionBase Transition { get; set; }
		}
	}
}
