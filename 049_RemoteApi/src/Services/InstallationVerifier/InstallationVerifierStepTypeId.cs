/*
 * Identifies verification steps: test kinds Normal, Night and Stress (1 to 3) and run phases (4 to
 * 7), with Unknown as 0, the default.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.InstallationVerifier
{
    [DataContract]
    public enum InstallationVerifierStepTypeId
    {
        [EnumMember]
        Unknown = 0,

        [EnumMember]
        Normal = 1,

        [EnumMember]
        Night = 2,

        [EnumMember]
        Stress = 3,

        [EnumMember]
        Prepare = 4,

        [EnumMember]
        Deploy = 5,

        [EnumMember]
        CleanUp = 6,

        [EnumMember]
        Report = 7,

        // The names the client's test phases give the steps.
        Initialize = Deploy,
        /// <summary>
        /// LowLight has the value 2, like Night, so the two compare equal and ToString on 2 may
        /// give either name.
        /// </summary>
        LowLight = Night,
        CreateReport = Report
    }
}
