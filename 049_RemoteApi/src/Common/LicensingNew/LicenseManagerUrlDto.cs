using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.LicensingNew
{
    /// <summary>
    /// The address of the license manager web page for a server's organization.
    /// </summary>
    [DataContract]
    public class LicenseManagerUrlDto
    {
        public LicenseManagerUrlDto(Uri licenseManagerUrl)
        {
            LicenseManagerUrl = licenseManagerUrl;
        }

        [DataMember]
        public Uri LicenseManagerUrl { get; private set; }
    }
}
