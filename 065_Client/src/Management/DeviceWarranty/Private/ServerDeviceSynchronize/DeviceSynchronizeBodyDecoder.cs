/*
 * Turns the JSON body of a device synchronize response into a DeviceSynchronizeResponseData, or
 * null when it cannot. Json.NET fills the private DataContract classes below, using the DataMember
 * names as JSON keys. The method then checks the result code and copies each device's warranty
 * fields into a DeviceDataResponse.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Telvonex.Core.Logging;
using Newtonsoft.Json;

namespace Client.Management.DeviceWarranty.Private.ServerDeviceSynchronize;

internal static class DeviceSynchronizeBodyDecoder
{
	/// <summary>
	/// Returns null on malformed JSON, on JSON that deserializes to null, or when the result code
	/// is 0, which is also what a missing "result" key yields. Example:
	/// {"result":200,"estimated_seconds_until_registration_is_ready":90} gives HttpResult 200, a
	/// wait of 90 seconds and an empty device list.
	/// </summary>
	public static DeviceSynchronizeResponseData TryDecodeResponseBody(string responseBody)
	{
		ResponseData responseData;
		try
		{
			responseData = JsonConvert.DeserializeObject<ResponseData>(responseBody);
		}
		catch (JsonException)
		{
			responseData = null;
		}
		if (responseData == null)
		{
			Log.Error("response data could not be parsed");
			return null;
		}

		if (responseData.HttpResultCode == 0)
		{
			Log.Error("response data result not present");
			return null;
		}

		DeviceSynchronizeResponseData result = new DeviceSynchronizeResponseData(responseData.HttpResultCode,
			TimeSpan.FromSeconds(responseData.EstimatedSecondsUntilRegistrationIsReady),
			responseData.Devices?.Count ?? 0);
		if (responseData.Devices != null)
		{
			foreach (var responseDataDevice in responseData.Devices)
			{
				result.DevicesData.Add(new DeviceDataResponse(
					responseDataDevice.Serial,
					responseDataDevice.Warranty.StartDate,
					responseDataDevice.Warranty.EndDate,
					responseDataDevice.Warranty.Extended,
					responseDataDevice.Warranty.WarrantyYears,
					responseDataDevice.Warranty.IsRmaReplacement,
					responseDataDevice.Warranty.NoInfo));
			}
		}

		return result;
	}

	[DataContract]
	private class ResponseData
	{
		[DataMember(Name = "id")]
		public string Id { get; set; }

		[DataMember(Name = "result")]
		public int HttpResultCode { get; set; }

		[DataMember(Name = "devices")]
		public IList<ResponseDataDevicePart> Devices { get; set; }

		[DataMember(Name = "estimated_seconds_until_registration_is_ready")]
		public int EstimatedSecondsUntilRegistrationIsReady { get; set; }
	}

	[DataContract]
	private class ResponseDataDevicePart
	{
		[DataMember(Name = "serial")]
		public string Serial { get; set; }

		[DataMember(Name = "model")]
		public string Model { get; set; }

		[DataMember(Name = "firmware")]
		public string Firmware { get; set; }

		[DataMember(Name = "warranty")]
		public ResponseDataDeviceWarrantyPart Warranty { get; set; }
	}

	[DataContract]
	private class ResponseDataDeviceWarrantyPart
	{
		[DataMember(Name = "standard_warranty_years")]
		public int StandardWarrantyYears { get; set; }

		[DataMember(Name = "warranty_years")]
		public int WarrantyYears { get; set; }

		[DataMember(Name = "eligible_for_registration_extension")]
		public bool EligibleForRegistrationExtension { get; set; }

		[DataMember(Name = "info_missing")]
		public bool NoInfo { get; set; }

		[DataMember(Name = "extended")]
		public bool Extended { get; set; }

		[DataMember(Name = "is_rma_replacement")]
		public bool IsRmaReplacement { get; set; }

		[DataMember(Name = "start_date")]
		public DateTime StartDate { get; set; }

		[DataMember(Name = "end_date")]
		public DateTime EndDate { get; set; }
	}
}
