using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling
{
    /// <summary>
    /// The result of adding, updating or turning rules on or off.
    /// </summary>
    [DataContract]
    public enum RuleUpdateResultCodeDto
    {
        [EnumMember]
        Success,

        [EnumMember]
        Failure,

        /// <summary>The rules need more virtual inputs than the server's matrix has.</summary>
        [EnumMember]
        InsufficientVirtualInputMatrix,

        /// <summary>The rules need more recording groups (matrix ports) than the server has.</summary>
        [EnumMember]
        InsufficientMatrixPorts
    }
}
