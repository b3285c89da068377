/*
 * Holds one server's licensing state: the active mode, the licensed camera count and licenses
 * left, two grace flags, and the demo status with its days left. As in LicenseFormInfoDto, the
 * properties only wrap the private fields that carry [DataMember], so the field names are the wire
 * names.
 */
using WindowsClientApi.Common;
using System.Runtime.Serialization;
 
namespace WindowsClientApi.Video.Licensing
{
    [DataContract]
    public class LicenseStatusDto : Dto
    {
        public LicenseModeDto LicenseMode 
        {
            get { return licenseMode; }
            set { licenseMode = value; }
        }

        public int LicensedCameraCount 
        {
            get { return licensedCameraCount; }
            set { licensedCameraCount = value; }
        }

        public int CameraLicensesLeft 
        {
            get { return cameraLicensesLeft; }
            set { cameraLicensesLeft = value; }
        }

        /// <summary>
        /// HasLicensesInGraceMode and GraceModeExpiredForAllLicenses are stored independently.
        /// Nothing here ties them together, so any combination of the two can arrive.
        /// </summary>
        public bool HasLicensesInGraceMode
        {
            get { return hasLicensesInGraceMode; }
            set { hasLicensesInGraceMode = value; }
        }

        public bool GraceModeExpiredForAllLicenses
        {
            get { return graceModeExpiredForAllLicenses; }
            set { graceModeExpiredForAllLicenses = value; }
        }

        public DemoStatusDto DemoStatus
        {
            get { return demoStatus; }
            set { demoStatus = value; }
        }

        /// <summary>
        /// DemoDaysLeft is a plain int, kept as given even when DemoStatus is Expired or NotSet.
        /// </summary>
        public int DemoDaysLeft
        {
            get { return demoDaysLeft; }
            set { demoDaysLeft = value; }
        }

        [DataMember]
        private LicenseModeDto licenseMode;

        [DataMember]
        private int licensedCameraCount;

        [DataMember]
        private int cameraLicensesLeft;

        [DataMember]
        private bool hasLicensesInGraceMode;

        [DataMember]
        private bool graceModeExpiredForAllLicenses;

        [DataMember]
        private DemoStatusDto demoStatus;

        [DataMember]
        private int demoDaysLeft;

    }
}
