/*
 * Holds the license registration form as WPF dependency properties, so each field can be bound and
 * report changes. Four personal fields (first name, last name, company name, email) have change
 * callbacks. While the installer-same flag is set, each copies its value into the matching
 * installer field, and switching the flag on copies all four at once. Fields without metadata
 * start at the property-system defaults: null strings, false booleans and zero cameras. Clone
 * builds a detached copy through the same public setters, so the callbacks also run on the copy.
 */
using System;
using System.Windows;

namespace Client.Configuration.Server.License.Data
{
    /// <summary>
    /// As a DependencyObject, an instance is tied to the thread that created it. Reading or writing
    /// its properties from another thread throws InvalidOperationException.
    /// </summary>
    public class LicenseFormInfoDO : DependencyObject, ICloneable
    {
        /// <summary>
        /// Registered with a change callback that mirrors the address into IntEmailAddress while
        /// IsInstallerSameAsPersonalInfo is true. The first name, last name and company name
        /// registrations work the same way, each mirroring to its Int* counterpart.
        /// </summary>
        public static readonly DependencyProperty EmailAddressProperty = DependencyProperty.Register("EmailAddress",typeof(string),typeof(LicenseFormInfoDO), new PropertyMetadata(EmailAddress_PropertyChanged));
        public static readonly DependencyProperty FirstNameProperty = DependencyProperty.Register("FirstName",typeof(string),typeof(LicenseFormInfoDO), new PropertyMetadata(FirstName_PropertyChanged));
        public static readonly DependencyProperty LastNameProperty = DependencyProperty.Register("LastName",typeof(string),typeof(LicenseFormInfoDO), new PropertyMetadata(LastName_PropertyChanged));

        /// <summary>
        /// No callback, because the job title has no installer counterpart and is never mirrored.
        /// </summary>
        public static readonly DependencyProperty JobTitleProperty = DependencyProperty.Register("JobTitle",typeof(string),typeof(LicenseFormInfoDO));
        public static readonly DependencyProperty CompanyNameProperty = DependencyProperty.Register("CompanyName",typeof(string),typeof(LicenseFormInfoDO), new PropertyMetadata(CompanyName_PropertyChanged));
        
        /// <summary>
        /// The address fields carry no metadata and so no callbacks. The converter sends
        /// CompanyState to the server only for countries that CountryList.IsAmericaSelected
        /// accepts.
        /// </summary>
        public static readonly DependencyProperty CompanyAddressProperty = DependencyProperty.Register("CompanyAddress",typeof(string),typeof(LicenseFormInfoDO));
        public static readonly DependencyProperty CompanyZipCodeProperty = DependencyProperty.Register("CompanyZipCode",typeof(string),typeof(LicenseFormInfoDO));
        public static readonly DependencyProperty CompanyCityProperty = DependencyProperty.Register("CompanyCity",typeof(string),typeof(LicenseFormInfoDO));
        public static readonly DependencyProperty CompanyCountryProperty = DependencyProperty.Register("CompanyCountry",typeof(string),typeof(LicenseFormInfoDO));
        public static readonly DependencyProperty CompanyStateProperty = DependencyProperty.Register("CompanyState",typeof(string),typeof(LicenseFormInfoDO));
        public static readonly DependencyProperty CompanyPhoneProperty = DependencyProperty.Register("CompanyPhone",typeof(string),typeof(LicenseFormInfoDO));
        public static readonly DependencyProperty CompanyFaxProperty = DependencyProperty.Register("CompanyFax",typeof(string),typeof(LicenseFormInfoDO));
        public static readonly DependencyProperty CompanyWebsiteProperty = DependencyProperty.Register("CompanyWebsite",typeof(string),typeof(LicenseFormInfoDO));
        public static readonly DependencyProperty IndustryTypeProperty = DependencyProperty.Register("IndustryType",typeof(string),typeof(LicenseFormInfoDO));

        public static readonly DependencyProperty HowLargeCompanyProperty = DependencyProperty.Register("HowLargeCompany", typeof(string),typeof(LicenseFormInfoDO));

        /// <summary>
        /// Boolean fields default to false and NumberOfCameras to 0 until set, because their
        /// registrations give no default value.
        /// </summary>
        public static readonly DependencyProperty AtCompanyHeadOfficeProperty = DependencyProperty.Register("AtCompanyHeadOffice",typeof(bool),typeof(LicenseFormInfoDO));

       
        public static readonly DependencyProperty NumberOfCamerasProperty = DependencyProperty.Register("NumberOfCameras",typeof(int),typeof(LicenseFormInfoDO));

        public static readonly DependencyProperty PermissionProperty = DependencyProperty.Register("Permission",typeof(bool),typeof(LicenseFormInfoDO));

        /// <summary>
        /// The four usage flags are independent properties; setting one does not change the others.
        /// </summary>
        public static readonly DependencyProperty UsageRemoteMonitoringProperty = DependencyProperty.Register("UsageRemoteMonitoring", typeof(bool), typeof(LicenseFormInfoDO));
        public static readonly DependencyProperty UsageSecuritySurveillanceProperty = DependencyProperty.Register("UsageSecuritySurveillance", typeof(bool), typeof(LicenseFormInfoDO));
        public static readonly DependencyProperty UsageBroadcastingProperty = DependencyProperty.Register("UsageBroadcasting", typeof(bool), typeof(LicenseFormInfoDO));
        public static readonly DependencyProperty UsageOtherProperty = DependencyProperty.Register("UsageOther", typeof(bool), typeof(LicenseFormInfoDO));
        public static readonly DependencyProperty AppUsageTextProperty = DependencyProperty.Register("AppUsageText", typeof(string), typeof(LicenseFormInfoDO));

        /// <summary>
        /// The installer fields have no callbacks of their own, so editing one never writes back to
        /// the personal fields. They are overwritten whenever a mirrored personal field changes
        /// while the flag is on.
        /// </summary>
        public static readonly DependencyProperty IntCompanyNameProperty = DependencyProperty.Register("IntCompanyName", typeof(string), typeof(LicenseFormInfoDO));
        public static readonly DependencyProperty IntFirstNameProperty = DependencyProperty.Register("IntFirstName", typeof(string), typeof(LicenseFormInfoDO));
        public static readonly DependencyProperty IntLastNameProperty = DependencyProperty.Register("IntLastName", typeof(string), typeof(LicenseFormInfoDO));
        public static readonly DependencyProperty IntEmailAddressProperty = DependencyProperty.Register("IntEmailAddress", typeof(string), typeof(LicenseFormInfoDO));
        /// <summary>
        /// Registered under the CLR property name IsInstallerSameAsPersonalInfo. Its callback is
        /// what pushes the current personal values into the installer fields when the flag turns
        /// on.
        /// </summary>
        public static readonly DependencyProperty InstallerSameAsPersonalInfoProperty = DependencyProperty.Register("IsInstallerSameAsPersonalInfo", typeof(bool), typeof(LicenseFormInfoDO), new PropertyMetadata(InstallerSameAsPersonalInfo_PropertyChanged));
       

        public string EmailAddress
        {
            // GetValue returns object, and this cast holds because SetValue rejects values that do
            // not match the registered string type.
            get { return (string)GetValue(EmailAddressProperty); }
            set { SetValue(EmailAddressProperty, value); }
        }

        public string FirstName
        {
            get { return (string)GetValue(FirstNameProperty); }
            set { SetValue(FirstNameProperty, value); }
        }

        public string LastName
        {
            get { return (string)GetValue(LastNameProperty); }
            set { SetValue(LastNameProperty, value); }
        }

        public string JobTitle
        {
            get { return (string)GetValue(JobTitleProperty); }
            set { SetValue(JobTitleProperty, value); }
        }

        public string CompanyName
        {
            get { return (string)GetValue(CompanyNameProperty); }
            set { SetValue(CompanyNameProperty, value); }
        }

        public string CompanyAddress
        {
            get { return (string)GetValue(CompanyAddressProperty); }
            set { SetValue(CompanyAddressProperty, value); }
        }

        public string CompanyZipCode
        {
            get { return (string)GetValue(CompanyZipCodeProperty); }
            set { SetValue(CompanyZipCodeProperty, value); }
        }

        public string CompanyCity
        {
            get { return (string)GetValue(CompanyCityProperty); }
            set { SetValue(CompanyCityProperty, value); }
        }

        public string CompanyCountry
        {
            get { return (string)GetValue(CompanyCountryProperty); }
            set { SetValue(CompanyCountryProperty, value); }
        }

        public string CompanyState
        {
            get { return (string)GetValue(CompanyStateProperty); }
            set { SetValue(CompanyStateProperty, value); }
        }

        public string CompanyPhone
        {
            get { return (string)GetValue(CompanyPhoneProperty); }
            set { SetValue(CompanyPhoneProperty, value); }
        }

        public string CompanyFax
        {
            get { return (string)GetValue(CompanyFaxProperty); }
            set { SetValue(CompanyFaxProperty, value); }
        }

        public string CompanyWebsite
        {
            get { return (string)GetValue(CompanyWebsiteProperty); }
            set { SetValue(CompanyWebsiteProperty, value); }
        }

        public string IndustryType
        {
            get { return (string)GetValue(IndustryTypeProperty); }
            set { SetValue(IndustryTypeProperty, value); }
        }

        public string HowLargeCompany
        {
            get { return (string)GetValue(HowLargeCompanyProperty); }
            set { SetValue(HowLargeCompanyProperty, value); }
        }

        public bool AtCompanyHeadOffice
        {
            get { return (bool)GetValue(AtCompanyHeadOfficeProperty); }
            set { SetValue(AtCompanyHeadOfficeProperty, value); }
        }

        /// <summary>
        /// Registered as int, so the cast is exact. Negative counts are stored as given.
        /// </summary>
        public int  NumberOfCameras
        {
            get { return (int)GetValue(NumberOfCamerasProperty); }
            set { SetValue(NumberOfCamerasProperty, value); }
        }

        public bool Permission
        {
            get { return (bool)GetValue(PermissionProperty); }
            set { SetValue(PermissionProperty, value); }
        }

        public bool UsageRemoteMonitoring
        {
            get { return (bool)GetValue(UsageRemoteMonitoringProperty); }
            set { SetValue(UsageRemoteMonitoringProperty, value); }
        }

        public bool UsageSecuritySurveillance
        {
            get { return (bool)GetValue(UsageSecuritySurveillanceProperty); }
            set { SetValue(UsageSecuritySurveillanceProperty, value); }
        }

        public bool UsageBroadcasting
        {
            get { return (bool)GetValue(UsageBroadcastingProperty); }
            set { SetValue(UsageBroadcastingProperty, value); }
        }

        public bool UsageOther
        {
            get { return (bool)GetValue(UsageOtherProperty); }
            set { SetValue(UsageOtherProperty, value); }
        }

        public string AppUsageText
        {
            get { return (string)GetValue(AppUsageTextProperty); }
            set { SetValue(AppUsageTextProperty, value); }
        }

        public string IntCompanyName
        {
            get { return (string)GetValue(IntCompanyNameProperty); }
            set { SetValue(IntCompanyNameProperty, value); }
        }

        public string IntFirstName
        {
            get { return (string)GetValue(IntFirstNameProperty); }
            set { SetValue(IntFirstNameProperty, value); }
        }
        public string IntLastName
        {
            get { return (string)GetValue(IntLastNameProperty); }
            set { SetValue(IntLastNameProperty, value); }
        }
        public string IntEmailAddress
        {
            get { return (string)GetValue(IntEmailAddressProperty); }
            set { SetValue(IntEmailAddressProperty, value); }
        }

        /// <summary>
        /// Setting true copies the four personal values right away. Setting false leaves the
        /// installer fields holding whatever was last mirrored rather than clearing them.
        /// </summary>
        public bool IsInstallerSameAsPersonalInfo
        {
            get { return (bool)GetValue(InstallerSameAsPersonalInfoProperty); }
            set { SetValue(InstallerSameAsPersonalInfoProperty, value); }
        }

        /// <summary>
        /// Reuses the four mirroring handlers, which ignore e and read the flag and values from the
        /// sender, so passing this property's event args has no effect on them. When the flag
        /// changes to false, each handler finds it false and does nothing. Call order does not
        /// matter, because each handler writes a different field.
        /// </summary>
        private static void InstallerSameAsPersonalInfo_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            LastName_PropertyChanged(sender, e);
            FirstName_PropertyChanged(sender, e);
            CompanyName_PropertyChanged(sender, e);
            EmailAddress_PropertyChanged(sender, e);

        }

        /// <summary>
        /// WPF invokes this only when the effective value actually changes, so assigning the same
        /// first name twice does not copy it again.
        /// </summary>
        private static void FirstName_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The direct cast relies on the handler being attached only to properties registered
            // on this class; any other sender would throw InvalidCastException.
            var lic = (LicenseFormInfoDO)sender;
            if (lic.IsInstallerSameAsPersonalInfo)
            {
                lic.IntFirstName = lic.FirstName;
            }
        }
        private static void LastName_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var lic = (LicenseFormInfoDO)sender;
            if (lic.IsInstallerSameAsPersonalInfo)
            {
                lic.IntLastName = lic.LastName;
            }
        }
        private static void CompanyName_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var lic = (LicenseFormInfoDO)sender;
            if (lic.IsInstallerSameAsPersonalInfo)
            {
                lic.IntCompanyName = lic.CompanyName;
            }
        }
        /// <summary>
        /// Unlike the other three handlers, this one blanks the installer email before setting it.
        /// </summary>
        private static void EmailAddress_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var lic = (LicenseFormInfoDO)sender;
            if (lic.IsInstallerSameAsPersonalInfo)
            {
                // The empty string makes the installer email change even when it already equals
                // EmailAddress, since WPF raises no change for an equal value. Anything bound to
                // it is notified twice, e.g. "a" to "" to "a". If EmailAddress is itself empty,
                // the second assignment changes nothing.
                lic.IntEmailAddress = string.Empty;
                lic.IntEmailAddress = lic.EmailAddress;
            }
        }

        /// <summary>
        /// Values are carried over through the public setters into a new DependencyObject owned by
        /// the calling thread. Later edits to the copy never reach this instance.
        /// </summary>
        public object Clone()
        {
            return new LicenseFormInfoDO
            {
                EmailAddress = EmailAddress,
                FirstName = FirstName,
                LastName = LastName,
                JobTitle = JobTitle,
                CompanyName = CompanyName,
                CompanyAddress = CompanyAddress,
                CompanyZipCode = CompanyZipCode,
                CompanyCity = CompanyCity,
                CompanyCountry = CompanyCountry,
                CompanyPhone = CompanyPhone,
                CompanyFax = CompanyFax,
                CompanyWebsite = CompanyWebsite,
                IndustryType = IndustryType,
                HowLargeCompany = HowLargeCompany,
                AtCompanyHeadOffice = AtCompanyHeadOffice,
                AppUsageText = AppUsageText,
                NumberOfCameras = NumberOfCameras,
                Permission = Permission,
                UsageBroadcasting = UsageBroadcasting,
                UsageOther = UsageOther,
                UsageRemoteMonitoring = UsageRemoteMonitoring,
                UsageSecuritySurveillance = UsageSecuritySurveillance
            };
        }
    }
}
