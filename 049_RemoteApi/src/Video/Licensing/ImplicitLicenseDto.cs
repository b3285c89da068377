/*
 * A license that adds only an ImplicitLicenseTypeDto to the channel count and license type held by
 * LicenseBaseDto.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Licensing
{
    [DataContract]
    public class ImplicitLicenseDto : LicenseBaseDto
    {
        public ImplicitLicenseDto (
            int numberOfVideoChannels,
            LicenseTypeDto licenseType,
            ImplicitLicenseTypeDto implicitLicenseType
        )
            : base (numberOfVideoChannels, licenseType)
        {
            ImplicitLicenseType = implicitLicenseType;
        }

        [DataMember]
        public ImplicitLicenseTypeDto ImplicitLicenseType { get; private set; }
    }
}
