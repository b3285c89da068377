/*
 * Reads and writes an integer version number, kept separately for server and client registry data.
 */
namespace SetupActions
{
	public interface IVersionNumberStorage
	{
		int GetVersion(VersionNumberType versionNumberType, int defaultValue);
		void SetVersion(int versionNumber, VersionNumberType versionNumberType);
	}

	public enum VersionNumberType
	{
		ServerRegistry,
		ClientRegistry
	}
}
