/*
 * Holds a list of untyped results for serialization.
 */
namespace WindowsClientApi.Common.LongRunning
{
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	using WindowsClientApi.DeviceHandling.Acap;
	using WindowsClientApi.DeviceHandling.Firmware.Dtos;
	using WindowsClientApi.DeviceHandling.UpgradeFirmware;

	/// <summary>
	/// The KnownType attributes let the serializer accept these concrete types inside the
	/// object-typed Results list; a type not listed here would fail to serialize.
	/// </summary>
	[DataContract]
	[KnownType(typeof(ImportFirmwareResultDto))]
	[KnownType(typeof(DownloadFirmwareRequestDto))]
	[KnownType(typeof(ExportFirmwareResultDto))]
	[KnownType(typeof(ApplicationFileDto))]
	[KnownType(typeof(object[]))]
	public class ClientPlaceholderResultDto : Dto
	{
		public ClientPlaceholderResultDto()
		{
			this.Results = new List<object>(); 
		}

		[DataMember]
		public IList<object> Results { get; set; }
	}
}
