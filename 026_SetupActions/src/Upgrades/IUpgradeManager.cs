/*
 * One upgrade run that brings a stored registry version up to its target version.
 */
namespace SetupActions.Upgrades
{
	public interface IUpgradeManager
	{
		void PerformUpgrade();
	}
}
