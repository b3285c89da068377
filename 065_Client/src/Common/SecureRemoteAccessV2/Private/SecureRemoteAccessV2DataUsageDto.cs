/*
 * JSON shape of a data usage reply; the converter turns its byte counts into whole megabytes.
 */
using Newtonsoft.Json;

namespace Client.Common.SecureRemoteAccessV2.Private;

public class SecureRemoteAccessV2DataUsageDto
{
	[JsonProperty("usageInBytes")]
	public long UsageInBytes { get; set; }

	[JsonProperty("limitInBytes")]
	public long LimitInBytes { get; set; }

	[JsonProperty("limitReached")]
	public bool LimitReached { get; set; }
}
