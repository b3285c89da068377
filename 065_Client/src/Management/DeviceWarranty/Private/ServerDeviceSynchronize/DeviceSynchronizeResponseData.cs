/*
 * Carries a decoded synchronize response: the result code, the server's estimated wait, and a
 * device list that the decoder fills after construction; a capacity of zero or less just leaves
 * the list unsized.
 */
using System;
using System.Collections.Generic;

namespace Client.Management.DeviceWarranty.Private.ServerDeviceSynchronize;

internal class DeviceSynchronizeResponseData
{
	public DeviceSynchronizeResponseData(int httpResult, TimeSpan estimatedTimeUntilRegistrationIsReady,
		int deviceListInitCapacity = 0)
	{
		HttpResult = httpResult;
		EstimatedTimeUntilRegistrationIsReady = estimatedTimeUntilRegistrationIsReady;
		DevicesData = deviceListInitCapacity > 0
			? new List<DeviceDataResponse>(deviceListInitCapacity)
			: new List<DeviceDataResponse>();
	}

	public List<DeviceDataResponse> DevicesData { get; }
	public int HttpResult { get; }
	public TimeSpan EstimatedTimeUntilRegistrationIsReady { get; }
}
