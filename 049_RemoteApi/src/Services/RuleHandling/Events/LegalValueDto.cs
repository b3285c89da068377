using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Services.DeviceReporting;

namespace WindowsClientApi.Services.RuleHandling.Events
{
    /// <summary>
    /// Represents a legal value of a req
    /// </summary>
    [DataContract]
    public class LegalValueDto : Dto
    {
        /// <summary>
        /// Creates a new instance of the <see cref="LegalValueDto"/> type
        /// </summary>
        public LegalValueDto()
		{
		}

        /// <summary>
        /// Both start null. The constructor assigns nothing, so callers set Value and NiceName
        /// separately.
        /// </summary>
        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public string NiceName { get; set; }
	}
}
