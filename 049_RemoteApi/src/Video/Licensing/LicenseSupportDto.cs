/*
 * Lists a server's licenses with two camera counts, usable and real, each stored in a plain field
 * behind a wrapping property.
 */
using WindowsClientApi.Common;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Licensing
{
    [DataContract]
    public class LicenseSupportDto : Dto
    {
        public int UsableNumberOfLicensedCameras
        {
            get { return usableNumberOfLicensedCameras; }
            set { usableNumberOfLicensedCameras = value; }
        }

        public int RealNumberOfLicensedCameras
        {
            get { return realNumberOfLicensedCameras; }
            set { realNumberOfLicensedCameras = value; }
        }

        public IList<LicenseBaseDto> Licenses
        {
            get { return licenses; }
            set { licenses = value; }
        }

        /// <summary>
        /// Entries are declared as LicenseBaseDto. KeyLicenseDto and ImplicitLicenseDto items keep
        /// their own type on the wire through the KnownType attributes on that base.
        /// </summary>
        [DataMember]
        private IList<LicenseBaseDto> licenses;

        [DataMember]
        private int realNumberOfLicensedCameras;

        [DataMember]
        private int usableNumberOfLicensedCameras;
    }
}
