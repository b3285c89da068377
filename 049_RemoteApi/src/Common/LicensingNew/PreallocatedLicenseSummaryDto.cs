using System.Runtime.Serialization;

namespace WindowsClientApi.Common.LicensingNew
{
    /// <summary>
    /// A server's preallocated Core and Universal licenses.
    /// </summary>
    [DataContract]
    public class PreallocatedLicenseSummaryDto
    {
        public PreallocatedLicenseSummaryDto(PreallocatedLicenseCountDto core, PreallocatedLicenseCountDto universal)
        {
            Core = core;
            Universal = universal;
        }

        [DataMember]
        public PreallocatedLicenseCountDto Core { get; private set; }

        [DataMember]
        public PreallocatedLicenseCountDto Universal { get; private set; }
    }
}
