/*
 * Returns the outcome of adding a grace license together with a server id, which here is a plain
 * string rather than the ServerIdDto the facade takes.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Licensing
{
    [DataContract]
    public class AddGraceLicenseResultDto
    {
        public AddGraceLicenseResultDto (KeyLicenseOperationOutcomeDto operationOutcome, string serverId)
        {
            Outcome = operationOutcome;
            ServerId = serverId;
        }

        [DataMember]
        public KeyLicenseOperationOutcomeDto Outcome { get; private set; }

        [DataMember]
        public string ServerId { get; private set; }
    }
}
