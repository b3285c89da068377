/*
 * Backs a dialog that collects the subject, validity, usage and subject-alternative-name details
 * for issuing a certificate. Validation rules are registered on the base class when the dialog is
 * constructed. Pressing OK raises change notifications for all properties and then returns the
 * result of Validate. Title, SubjectCommonName and ValidDays are stored through the base class's
 * Get and Set, while the other inputs are plain auto-properties.
 */
using System.Globalization;
using Telvonex.Core;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using CA.Core.ApplicationSettings;
using Client.Common.UI.ValidationRules;
using Client.Properties;

namespace Client.Management.Certificates.GlobalSettings.CA
{
    #region using

    using System.Text.RegularExpressions;

    #endregion

    public class IssueCertificateDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Validators are registered before the initial values are set. Server authentication
        /// starts ticked, and the common name starts empty, so OK fails its non-empty rule until a
        /// name is entered.
        /// </summary>
        public IssueCertificateDialogViewModel(int validDays, IProductInformation productInformation)
        {
            ConfigureValidators();

            Title = Resources.CertificateManagement_IssueCertificate_WindowTitle;
            IsUsedForServerAuthentication = true;
            SubjectCommonName = "";
            ValidDays = validDays;
            ProductName = productInformation.ProductUIName;
        }

        public string ProductName { get; }

        /// <summary>
        /// Stored through the base class's Get and Set, unlike the auto-properties further down.
        /// </summary>
        public string Title
        {
            get => Get<string>();
            set => Set(value);
        }

        public string SubjectCommonName
        {
            get => Get<string>();
            set => Set(value);
        }

        public int ValidDays
        {
            get => Get<int>();
            set => Set(value);
        }

        /// <summary>
        /// These auto-properties raise no notification of their own. The NotifyAllPropertiesChanged
        /// calls in OnValidate and OnOk refresh them.
        /// </summary>
        public string SubjectOrganization { get; set; }

        public string SubjectCountry { get; set; }

        public string Password { get; set; }

        public bool IsUsedForServerAuthentication { get; set; }
        public bool IsUsedForClientAuthentication { get; set; }

        public string SubjectAlternativeNamesDns { get; set; }
        public string SubjectAlternativeNamesIp { get; set; }

        /// <summary>
        /// The product name is formatted into the tooltip with the invariant culture, and escape
        /// sequences in the resource text are then unescaped.
        /// </summary>
        public string ServerAuthenticationTooltip => Regex.Unescape(string.Format(CultureInfo.InvariantCulture, Resources.CertificateManagement_ServerAuthentication_Tooltip, ProductName));
        public string ClientAuthenticationTooltip => Regex.Unescape(Resources.CertificateManagement_ClientAuthentication_Tooltip);
        public string SanDnsTooltip => Regex.Unescape(Resources.CertificateManagement_SubjectAlternativeNamesDns_Tooltip);
        public string SanIpTooltip => Regex.Unescape(Resources.CertificateManagement_SubjectAlternativeNamesIp_Tooltip);

        /// <summary>
        /// Only refreshes bindings and always reports success, so this hook never blocks on its
        /// own.
        /// </summary>
        protected override bool OnValidate()
        {
            NotifyAllPropertiesChanged();
            return true;
        }

        /// <summary>
        /// Notifies every property first, so fields without change events also show their
        /// validation state. The OK result is whatever Validate returns.
        /// </summary>
        protected override bool OnOk()
        {
            NotifyAllPropertiesChanged();
            return Validate();
        }

        private void ConfigureValidators()
        {
            // The common name uses the same non-empty subject-alternative-name rule that the DNS
            // field applies per entry.
            RegisterValidators(() => SubjectCommonName, new NotNullOrWhitespaceSubjectAlternativeNameValidationRule(Resources.ValidationRuleMessage_MustNotBeEmpty));
            RegisterValidators(() => Password, new NotNullOrWhiteSpaceValidationRule(Resources.ValidationRuleMessage_MustNotBeEmpty));
            // The country is optional, and the rule's name suggests that only an empty value or a
            // country code passes.
            RegisterValidators(() => SubjectCountry, new CountryCodeOrEmptyValidationRule());
            // The DNS field wraps the non-empty subject-alternative-name rule inside the
            // comma-separated-or-empty rule.
            RegisterValidators(() => SubjectAlternativeNamesDns, new CommaSeparatedOrEmptyValidationRule(new NotNullOrWhitespaceSubjectAlternativeNameValidationRule(Resources.ValidationRuleMessage_MustNotBeEmpty)));
            // The IP field has a single rule that allows it to be left empty.
            RegisterValidators(() => SubjectAlternativeNamesIp, new IPAddressesOrEmptyValidationRule());
        }
    }
}
