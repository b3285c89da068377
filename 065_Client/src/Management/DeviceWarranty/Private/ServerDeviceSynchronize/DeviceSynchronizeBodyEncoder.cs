/*
 * Builds the JSON body of a "register" request for a slice of the device list. The method checks
 * the half-open index range and fills the private DataContract classes below with client, user,
 * timestamp, device and telemetry parts. Json.NET then serializes them under the DataMember names.
 * It returns null on a bad range or on a serialization error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using Telvonex.Core.Logging;
using Client.Management.DeviceWarranty.Private.Data;
using Newtonsoft.Json;

namespace Client.Management.DeviceWarranty.Private.ServerDeviceSynchronize;

internal static class DeviceSynchronizeBodyEncoder
{
	/// <summary>
	/// deviceIndexUntil is exclusive: with 10 devices, start 4 and until 10 encode indices 4
	/// through 9, six entries, while start 4 and until 4 is rejected as an empty slice.
	/// </summary>
	public static string TryEncodeRequestBody(IList<DeviceData> devices, string accessToken, DateTime nowUtc,
		string version, int deviceIndexStart, int deviceIndexUntil, string clientTrackId,
		List<string> serverTrackIds)
	{
		if (deviceIndexStart < 0 || deviceIndexUntil > devices.Count || deviceIndexStart >= deviceIndexUntil)
		{
			Log.Error("Illegal parameter values deviceIndexStart {0}, {1}, {2}", deviceIndexStart, deviceIndexUntil,
				devices.Count);
			return null;
		}

		RequestDataClientPart requestClient = new RequestDataClientPart
		{
			Sw = "ADM", // Identifies the sending device management application
			Version = version
		};
		RequestDataUserPart requestUser = new RequestDataUserPart
		{
			AccessToken = accessToken
		};
		List<RequestDataDevicePart> requestDevices = new List<RequestDataDevicePart>(deviceIndexUntil - deviceIndexStart);
		for (int i = deviceIndexStart; i < deviceIndexUntil; i++)
		{
			requestDevices.Add(new RequestDataDevicePart
			{
				Serial = devices[i].MacAddress,
				Model = devices[i].Model,
				Firmware = devices[i].Firmware
			});
		}

		RequestDataTelemetryDataUserIdPart requestTelemetryDataUserId = new RequestDataTelemetryDataUserIdPart
		{
			AdmClients = clientTrackId != null ? new List<string>(){ clientTrackId } : new List<string>(),
			AdmServers = serverTrackIds?.ToList() ?? new List<string>()
		};
		RequestData requestData = new RequestData
		{
			Method = "register",
			Client = requestClient,
			User = requestUser,
			TimeStamp = nowUtc.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
			Devices = requestDevices,
			TelemetryDataUserId = requestTelemetryDataUserId
		};

		string jsonData = null;
		try
		{
			jsonData = JsonConvert.SerializeObject(requestData);
		}
		catch (Exception e) when (e.IsNotFatal())
		{
			Log.Error("JSON serialize error");
		}

		return jsonData;
	}

	[DataContract]
	private class RequestData
	{
		[DataMember(Name = "method")]
		public string Method { get; set; }

		[DataMember(Name = "client")]
		public RequestDataClientPart Client { get; set; }

		[DataMember(Name = "user")]
		public RequestDataUserPart User { get; set; }

		[DataMember(Name = "timestamp")]
		public string TimeStamp { get; set; }

		[DataMember(Name = "devices")]
		public IList<RequestDataDevicePart> Devices { get; set; }

		[DataMember(Name = "telemetry_data_user_id")]
		public RequestDataTelemetryDataUserIdPart TelemetryDataUserId { get; set; }
	}

	[DataContract]
	private class RequestDataClientPart
	{
		[DataMember(Name = "sw")]
		public string Sw { get; set; }

		[DataMember(Name = "version")]
		public string Version { get; set; }
	}

	[DataContract]
	private class RequestDataUserPart
	{
		[DataMember(Name = "accesstoken")]
		public string AccessToken { get; set; }
	}

	[DataContract]
	private class RequestDataDevicePart
	{
		[DataMember(Name = "serial")]
		public string Serial { get; set; }

		[DataMember(Name = "model")]
		public string Model { get; set; }

		[DataMember(Name = "firmware")]
		public string Firmware { get; set; }
	}

	[DataContract]
	private class RequestDataTelemetryDataUserIdPart
	{
		[DataMember(Name = "adm_client")]
		public IList<string> AdmClients { get; set; }

		[DataMember(Name = "adm_server")]
		public IList<string> AdmServers { get; set; }
	}
}
