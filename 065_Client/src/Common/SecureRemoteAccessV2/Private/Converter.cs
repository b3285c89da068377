namespace Client.Common.SecureRemoteAccessV2.Private;

/// <summary>
/// 1 MB here is 1048576 bytes; integer division rounds down, e.g. 5,767,168 bytes gives 5.
/// </summary>
public static class Converter
{
	private const long MegaByte = 1048576;

	public static SecureRemoteAccessV2DataUsage ToDomainModel(this SecureRemoteAccessV2DataUsageDto secureRemoteAccessV2DataUsageDto)
	{
		return new SecureRemoteAccessV2DataUsage
		{
			LimitInMegaBytes = (int)(secureRemoteAccessV2DataUsageDto.LimitInBytes / MegaByte),
			UsageInMegaBytes = (int)(secureRemoteAccessV2DataUsageDto.UsageInBytes / MegaByte),
			LimitReached = secureRemoteAccessV2DataUsageDto.LimitReached,
			// The organization answered with its usage, so the user has access to it.
			HasAccessToOrganization = true,
		};
	}
}
