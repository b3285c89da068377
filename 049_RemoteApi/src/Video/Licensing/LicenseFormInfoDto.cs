/*
 * Holds the personal, company, integrator and usage answers of the license registration form, as
 * returned by GetPersonalInfoFormAsync and passed to AddLicenseAsync. Each public property only
 * reads or writes one private field. The fields, not the properties, carry [DataMember], so the
 * serializer reads and writes the fields directly. There is no constructor and no check, so unset
 * strings stay null, flags stay false and NumberOfCameras stays 0.
 */
using WindowsClientApi.Common;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Licensing
{
    [DataContract]
    public class LicenseFormInfoDto : Dto
    {
        /// <summary>
        /// Setters store values as given, with no trimming or format check, so an empty or
        /// malformed email address passes through untouched.
        /// </summary>
        public string EmailAddress
        {
            get { return emailAddress; }
            set { emailAddress = value; }
        }

        public string FirstName
        {
            get { return firstName; }
            set { firstName = value; }
        }

        public string LastName
        {
            get { return lastName; }
            set { lastName = value; }

        }

        public string JobTitle
        {
            get { return jobTitle; }
            set { jobTitle = value; }

        }

        public string CompanyName
        {
            get { return companyName; }
            set { companyName = value; }
        }

        public string CompanyAddress
        {
            get { return companyAddress; }
            set { companyAddress = value; }
        }

        public string CompanyZipCode
        {
            get { return companyZipCode; }
            set { companyZipCode = value; }
        }

        public string CompanyCity
        {
            get { return companyCity; }
            set { companyCity = value; }
        }

        public string CompanyCountry
        {
            get { return companyCountry; }
            set { companyCountry = value; }
        }

        public string CompanyState
        {
            get { return companyState; }
            set { companyState = value; }
        }

        public string CompanyPhone
        {
            get { return companyPhone; }
            set { companyPhone = value; }
        }

        public string CompanyFax
        {
            get { return companyFax; }
            set { companyFax = value; }
        }

        public string CompanyWebsite
        {
            get { return companyWebsite; }
            set { companyWebsite = value; }
        }

        public string IndustryType
        {
            get { return industryType; }
            set { industryType = value; }
        }

        public string HowLargeCompany
        {
            get { return howLargeCompany; }
            set { howLargeCompany = value; }
        }

        /// <summary>
        /// AtCompanyHeadOffice and the other bool answers default to false, so a receiver cannot
        /// tell an unanswered box from a false answer.
        /// </summary>
        public bool AtCompanyHeadOffice
        {
            get { return atCompanyHeadOffice; }
            set { atCompanyHeadOffice = value; }
        }

        public string AppUsageText
        {
            get { return appUsageText; }
            set { appUsageText = value; }
        }

        /// <summary>
        /// The Integrator properties hold a name, company and email address that are separate from
        /// the FirstName, CompanyName and EmailAddress set.
        /// </summary>
        public string IntegratorCompanyName
        {
            get { return integratorCompanyName; }
            set { integratorCompanyName = value; }
        }

        public string IntegratorFirstName
        {
            get { return integratorFirstName; }
            set { integratorFirstName = value; }
        }

        public string IntegratorLastName
        {
            get { return integratorLastName; }
            set { integratorLastName = value; }
        }

        public string IntegratorEmailAddress
        {
            get { return integratorEmailAddress; }
            set { integratorEmailAddress = value; }
        }

        /// <summary>
        /// NumberOfCameras has no range check, so a negative value is kept as it is.
        /// </summary>
        public int NumberOfCameras
        {
            get { return numberOfCameras; }
            set { numberOfCameras = value; }
        }

        public bool Permission
        {
            get { return permission; }
            set { permission = value; }
        }

        /// <summary>
        /// The four Usage flags are independent, so several can be true at once. AppUsageText is
        /// separate free text.
        /// </summary>
        public bool UsageRemoteMonitoring
        {
            get { return usageRemoteMonitoring; }
            set { usageRemoteMonitoring = value; }
        }

        public bool UsageSecuritySurveillance
        {
            get { return usageSecuritySurveillance; }
            set { usageSecuritySurveillance = value; }
        }

        public bool UsageBroadcasting
        {
            get { return usageBroadcasting; }
            set { usageBroadcasting = value; }
        }

        public bool UsageOther
        {
            get { return usageOther; }
            set { usageOther = value; }
        }

        /// <summary>
        /// Each member's wire name is its field name, since no Name is given. Renaming a field such
        /// as emailAddress therefore changes what the other side expects, while renaming its
        /// property does not.
        /// </summary>
        [DataMember]
        private string emailAddress;

        [DataMember]
        private string firstName;

        [DataMember]
        private string lastName;

        [DataMember]
        private string jobTitle;

        [DataMember]
        private string companyName;

        [DataMember]
        private string companyAddress;

        [DataMember]
        private string companyZipCode;

        [DataMember]
        private string companyCity;

        [DataMember]
        private string companyCountry;

        [DataMember]
        private string companyState;

        [DataMember]
        private string companyPhone;

        [DataMember]
        private string companyFax;

        [DataMember]
        private string companyWebsite;

        [DataMember]
        private string industryType;

        [DataMember]
        private string howLargeCompany;

        /// <summary>
        /// Declaration order does not set wire order: with no Order value, the data contract
        /// serializer writes these members alphabetically.
        /// </summary>
        [DataMember]
        private bool atCompanyHeadOffice;

        [DataMember]
        private bool permission;

        [DataMember]
        private string integratorEmailAddress;

        [DataMember]
        private string integratorFirstName;

        [DataMember]
        private string integratorLastName;

        [DataMember]
        private string integratorCompanyName;

        [DataMember]
        private bool usageRemoteMonitoring;

        [DataMember]
        private bool usageSecuritySurveillance;

        [DataMember]
        private bool usageBroadcasting;

        [DataMember]
        private bool usageOther;

        [DataMember]
        private string appUsageText;

        /// <summary>
        /// numberOfCameras is the only int field; every other field is a string or a bool.
        /// </summary>
        [DataMember]
        private int numberOfCameras;


    }
}
