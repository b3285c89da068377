/*
 * Common base for licenses, holding the channel count and license type. The KnownType attributes
 * let the serializer carry ImplicitLicenseDto and KeyLicenseDto wherever LicenseBaseDto is
 * declared, such as LicenseSupportDto.Licenses.
 */
using WindowsClientApi.Common;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Licensing
{
    [DataContract]
    [KnownType(typeof(ImplicitLicenseDto))]
    [KnownType(typeof(KeyLicenseDto))]
    public class LicenseBaseDto : Dto
    {
        public LicenseBaseDto (int numberOfVideoChannels, LicenseTypeDto licenseType)
        {
            this.NumberOfVideoChannels = numberOfVideoChannels;
            this.LicenseType = licenseType;
        }

        [DataMember]
        public int NumberOfVideoChannels { get; private set; }

        [DataMember]
        public LicenseTypeDto LicenseType { get; private set; }
    }
}
