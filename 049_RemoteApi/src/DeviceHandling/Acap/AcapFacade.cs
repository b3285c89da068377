namespace WindowsClientApi.DeviceHandling.Acap
{
	using Telvonex.Remoting.Wcf.Verifier;
	using WindowsClientApi.Common;
	using WindowsClientApi.DeviceHandling.Acap;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.ServiceModel;
	using System.Threading.Tasks;

	[ServiceContract()]
	[Acm]
	public interface IAcapFacade
	{
		/// <summary>
		/// Takes a whole device list, so one call returns one handle covering the install on every
		/// listed device rather than one handle per device.
		/// </summary>
		Task<AcapInstallJobHandleDto> CreateInstallJobAsync(IList<IdDto> deviceList, string applicationName, System.Threading.CancellationToken ct);
		Task<IList<AcapCapabilityDto>> GetApplicationCapabilityAsync(IList<IdDto> deviceList, System.Threading.CancellationToken ct);
		Task<IList<ListApplicationsDto>> ListApplicationsAsync(IList<IdDto> deviceList, System.Threading.CancellationToken ct);

		/// <summary>The applications installed on each device; devices that could not be asked carry their result code.</summary>
		Task<IReadOnlyList<DeviceAcapsDto>> ListApplicationsAsync(IReadOnlyList<IdDto> deviceList, System.Threading.CancellationToken ct);

		/// <summary>The application capability of each device (one item per device).</summary>
		Task<IReadOnlyList<AcapCapabilityDto>> TryGetApplicationCapabilityAsync(IList<IdDto> deviceList, System.Threading.CancellationToken ct);

		/// <summary>Starts installing the application on the devices; the server fetches the file from the client task with the given id.</summary>
		Task StartInstallJobAsync(IList<IdDto> deviceList, System.Guid clientTaskId, string applicationName, System.Threading.CancellationToken ct);
	}

	/// <summary>
	/// Sent by member name, so renaming a member breaks peers built from the older contract even
	/// when its number stays the same.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum ResultCode
	{
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Ok = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CommunicationError = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		InvalidCredentials = 2,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		DeviceError = 3,
		CredentialsMismatch = 4,
		InvalidRequest = 5,
		InvalidStateDeviceInUse = 6,
		NotAccessible = 7,
		NotConnected = 8,
		SslError = 9,
		Success = 10,
	}
}
