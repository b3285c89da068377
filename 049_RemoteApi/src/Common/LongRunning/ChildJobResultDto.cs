/*
 * Describes one child job's outcome: a detailed result, a simple status and a dictionary of named
 * string parameters. The constructors fill Parameters differently: empty, with one Item entry,
 * with serial-number and address entries, or with a dictionary the caller supplies.
 */
namespace WindowsClientApi.Common.LongRunning
{
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[DataContract]
	public class ChildJobResultDto : Dto
	{
		public ChildJobResultDto(DetailedChildJobResult result, SimpleChildJobResult status)
		{
			this.Parameters = new Dictionary<ChildJobResultParameterType, string>();
			this.Result = result;
			this.Status = status;
		}

		public ChildJobResultDto(DetailedChildJobResult result, string item, SimpleChildJobResult status)
		{
			this.Parameters = new Dictionary<ChildJobResultParameterType, string>
			{
				{ ChildJobResultParameterType.Item, item }
			};

			this.Result = result;
			this.Status = status;
		}

		public ChildJobResultDto(DetailedChildJobResult result, string macAddress, string address, SimpleChildJobResult status)
		{
			// The macAddress argument is stored under the DeviceSerialNumber key, not under a key
			// named for a MAC address.
			this.Parameters = new Dictionary<ChildJobResultParameterType, string>
			{
				{ ChildJobResultParameterType.DeviceSerialNumber, macAddress },
				{ ChildJobResultParameterType.DeviceAddress, address }
			};

			this.Result = result;
			this.Status = status;
		}

		public ChildJobResultDto(DetailedChildJobResult result, IDictionary<ChildJobResultParameterType, string> parameters, SimpleChildJobResult status)
		{
			// The caller's dictionary is kept by reference, so later changes to it show through
			// Parameters.
			this.Parameters = parameters;
			this.Result = result;
			this.Status = status;
		}

		private ChildJobResultDto()
		{
		}

		[DataMember]
		public DetailedChildJobResult Result { get; private set; }

		[DataMember]
		public IDictionary<ChildJobResultParameterType, string> Parameters { get; private set; }

		[DataMember]
		public SimpleChildJobResult Status { get; private set; }
	}
}
