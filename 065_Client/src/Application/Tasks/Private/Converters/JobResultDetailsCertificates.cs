/*
 * Turns a detailed child-job result code and its parameter dictionary into display lines for
 * certificate tasks. TryGetTextList dispatches on the code. The three enable-success codes build
 * lists from certificate identities in the dictionary, the two connection failures give one fixed
 * line, and every other code gives null. Each success builder adds a pair of lines per certificate
 * through AppendEnableStrings: an identity line, then an installed or already-present line. When
 * both parameter keys exist, the installed key is preferred over the reused key.
 */
using System.Collections.Generic;
using System.Globalization;
using WindowsClientApi.Common.LongRunning;

namespace Client.Application.Tasks.Private.Converters
{
    internal static class JobResultDetailsCertificates
    {
        /// <summary>
        /// Each template has one placeholder, filled with the certificate identity and formatted
        /// with the current culture.
        /// </summary>
        private const string CertificateIdentityTemplate = "Certificate identity: {0}";
        private const string ClientCertificateIdentityTemplate = "Client certificate identity: {0}";
        private const string CombinedCertificateIdentityTemplate = "Server/client certificate identity: {0}";
        private const string CaCertificateIdentityTemplate = "CA certificate identity: {0}";

        /// <summary>
        /// Each certificate kind has two texts: an installed text, used when the installed
        /// parameter exists, and an already-present text, used for the reused parameter.
        /// </summary>
        private const string ServerCertificateInstalledAndActivated = "Server certificate is uploaded to device and activated to be used for HTTPS";
        private const string ServerCertificatePresentAndActivated = "The server certificate was already present at the device. It is activated to be used for HTTPS";
        private const string ClientCertificateInstalledAndActivated = "Client certificate is uploaded to device and activated to be used for IEEE802.1X";
        private const string ClientCertificatePresentAndActivated = "The client certificate was already present at the device. It is activated to be used for IEEE802.1X";
        private const string CombinedCertificateInstalledAndActivated = "Server/client certificate is uploaded to device and activated to be used for HTTPS and IEEE802.1X";
        private const string CombinedCertificatePresentAndActivated = "The Server/client certificate was already present at the device. It is activated to be used for HTTPS and IEEE802.1X";
        private const string CaCertificateInstalledAndActivated = "CA certificate is uploaded to device and activated to be used for IEEE802.1X";
        private const string CaCertificatePresentAndActivated = "CA certificate was already present at the device. It is activated to be used for IEEE802.1X";

        /// <summary>
        /// The dictionary is only read, never changed; callers get a new list on each call for the
        /// codes that have text.
        /// </summary>
        public static IEnumerable<string> TryGetTextList(DetailedChildJobResult code, IDictionary<ChildJobResultParameterType, string> jobResultParameters)
        {
            switch (code)
            {
                case DetailedChildJobResult.HttpsEnableSuccess:
                    return GetTextListForHttpsEnableSuccess(jobResultParameters);
                case DetailedChildJobResult.EnableDot1XSuccess:
                    return GetTextListForDot1XEnableSuccess(jobResultParameters);
                case DetailedChildJobResult.CombinedEnableSuccess:
                    return GetTextListForCombinedEnableSuccess(jobResultParameters);
                case DetailedChildJobResult.CouldNotConnectToDevice:
                    return new List<string> { "Could not connect to device" };
                case DetailedChildJobResult.LostConnectionToDevice:
                    return new List<string> { "Lost connect to device" };
                default:
                    // Null, not an empty list, marks a code this converter has no text for; the
                    // success cases return an empty list when no identity key is present.
                    return null;
            }
        }

        /// <summary>
        /// HTTPS success reports one certificate. Example: the parameters
        /// {CertificateIdentityInstalled: "abc"} give "Certificate identity: abc", followed by the
        /// server installed text.
        /// </summary>
        private static IEnumerable<string> GetTextListForHttpsEnableSuccess(IDictionary<ChildJobResultParameterType, string> jobResultParameters)
        {
            var texts = new List<string>();

            AppendEntityEnableStrings(jobResultParameters, CertificateIdentityTemplate, ServerCertificateInstalledAndActivated, ServerCertificatePresentAndActivated, texts);

            return texts;
        }

        /// <summary>
        /// The client certificate lines come before the CA lines. Each pair is added only when one
        /// of its keys exists, so the list holds zero, two or four lines.
        /// </summary>
        private static IEnumerable<string> GetTextListForDot1XEnableSuccess(IDictionary<ChildJobResultParameterType, string> jobResultParameters)
        {
            var texts = new List<string>();

            AppendEntityEnableStrings(jobResultParameters, ClientCertificateIdentityTemplate, ClientCertificateInstalledAndActivated, ClientCertificatePresentAndActivated, texts);
            AppendCaEnableStrings(jobResultParameters, CaCertificateIdentityTemplate, CaCertificateInstalledAndActivated, CaCertificatePresentAndActivated, texts);

            return texts;
        }

        /// <summary>
        /// Same shape as the 802.1X case, but the entity lines use the combined server/client
        /// wording.
        /// </summary>
        private static IEnumerable<string> GetTextListForCombinedEnableSuccess(IDictionary<ChildJobResultParameterType, string> jobResultParameters)
        {
            var texts = new List<string>();

            AppendEntityEnableStrings(jobResultParameters, CombinedCertificateIdentityTemplate, CombinedCertificateInstalledAndActivated, CombinedCertificatePresentAndActivated, texts);
            AppendCaEnableStrings(jobResultParameters, CaCertificateIdentityTemplate, CaCertificateInstalledAndActivated, CaCertificatePresentAndActivated, texts);

            return texts;
        }

        /// <summary>
        /// The entity builders for all three success codes read the same two parameter keys; only
        /// the templates and texts passed in differ.
        /// </summary>
        private static void AppendEntityEnableStrings(IDictionary<ChildJobResultParameterType, string> jobResultParameters,
            string certificateIdentityTemplate, string installedAndActivatedText, string presentAndActivatedText, List<string> texts)
        {
            AppendEnableStrings(jobResultParameters, ChildJobResultParameterType.CertificateIdentityInstalled,
                ChildJobResultParameterType.CertificateIdentityReUsed, certificateIdentityTemplate, installedAndActivatedText,
                presentAndActivatedText, texts);
        }

        /// <summary>
        /// Reads the CA-specific keys, so the CA lines are independent of the entity identity
        /// values.
        /// </summary>
        private static void AppendCaEnableStrings(IDictionary<ChildJobResultParameterType, string> jobResultParameters,
            string certificateIdentityTemplate, string installedAndActivatedText, string presentAndActivatedText, ICollection<string> texts)
        {
            AppendEnableStrings(jobResultParameters, ChildJobResultParameterType.CaCertificateIdentityInstalled,
                ChildJobResultParameterType.CaCertificateIdentityReUsed, certificateIdentityTemplate, installedAndActivatedText,
                presentAndActivatedText, texts);
        }

        private static void AppendEnableStrings(IDictionary<ChildJobResultParameterType, string> jobResultParameters,
            ChildJobResultParameterType resultParameterCertificateIdentityInstalled, ChildJobResultParameterType resultParameterCertificateIdentityReUsed, 
            string certificateIdentityTemplate, string installedAndActivatedText, string presentAndActivatedText, ICollection<string> texts)
        {
            // The installed key wins: when both keys are present, the early return below means
            // only the installed pair is added.
            if (jobResultParameters.ContainsKey(resultParameterCertificateIdentityInstalled))
            {
                var certificateIdentityInstalled = jobResultParameters[resultParameterCertificateIdentityInstalled];
                texts.Add(string.Format(CultureInfo.CurrentCulture, certificateIdentityTemplate, certificateIdentityInstalled));
                texts.Add(installedAndActivatedText);
                return;
            }

            // Reached only when no installed key exists; when neither key exists, nothing is
            // added.
            if (jobResultParameters.ContainsKey(resultParameterCertificateIdentityReUsed))
            {
                var certificateIdentityReUsed = jobResultParameters[resultParameterCertificateIdentityReUsed];
                texts.Add(string.Format(CultureInfo.CurrentCulture, certificateIdentityTemplate, certificateIdentityReUsed));
                texts.Add(presentAndActivatedText);
            }
        }
    }
}
