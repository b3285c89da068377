/*
 * Base type for one upgrade step. The manager passes in the starting version, the target version
 * and the version reached before this step.
 */
namespace SetupActions.Upgrades
{
	public abstract class VersionBase
	{
		public abstract void Upgrade(int fromVersion, int nextVersion, int currentVersion);
	}
}
