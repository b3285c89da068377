using System.Runtime.Serialization;

namespace WindowsClientApi.Common.LicensingNew
{
    /// <summary>
    /// How many preallocated licenses of one kind a server holds and how many of them are used.
    /// </summary>
    [DataContract]
    public class PreallocatedLicenseCountDto
    {
        public PreallocatedLicenseCountDto(int totalLicenses, int licensesUsed)
        {
            TotalLicenses = totalLicenses;
            LicensesUsed = licensesUsed;
        }

        [DataMember]
        public int TotalLicenses { get; private set; }

        [DataMember]
        public int LicensesUsed { get; private set; }
    }
}
