/*
 * Holds counts of several license kinds and renders them as a localized, multi-line summary in
 * which each positive count gets its own line.
 */
using System.Globalization;
using System.Text;
using Client.Properties;

namespace Client.Configuration.GeneralTab.LicenseHandling.UI
{
    public class SummaryLicenseViewModel
    {
        public SummaryLicenseViewModel(
            long cores,
            long upgradedCores,
            long universals,
            long coreToUniversalUpgrades,
            long acs4ToUniversalUpgrades)
        {
            Cores = cores;
            UpgradedCores = upgradedCores;
            Universals = universals;
            CoreToUniversalUpgrades = coreToUniversalUpgrades;
            Acs4ToUniversalUpgrades = acs4ToUniversalUpgrades;
        }

        public long Cores { get; }
        public long UpgradedCores { get; }
        public long Universals { get; }
        public long CoreToUniversalUpgrades { get; }
        public long Acs4ToUniversalUpgrades { get; }

        /// <summary>
        /// Rebuilt on every read. Lines are emitted in a fixed order (cores, universals, upgraded
        /// cores, Acs4-to-universal upgrades, core-to-universal upgrades), which differs from the
        /// constructor's order. Counts of zero or below are skipped. For example, Cores=3 and
        /// UpgradedCores=2 with all others 0 give two lines, core then upgraded core, each ending
        /// with a line break. All zeros give an empty string.
        /// </summary>
        public string SummaryText
        {
            get
            {
                var sb = new StringBuilder();

                if (Cores > 0)
                {
                    // CurrentCulture sets how the number is formatted inside the localized
                    // template.
                    sb.AppendLine(string.Format(CultureInfo.CurrentCulture,
                        Resources.LicenseViewModel_Core_Licenses_Text, Cores));
                }

                if (Universals > 0)
                {
                    sb.AppendLine(string.Format(CultureInfo.CurrentCulture,
                        Resources.LicenseViewModel_Universal_Licenses_Text, Universals));
                }

                if (UpgradedCores > 0)
                {
                    sb.AppendLine(string.Format(CultureInfo.CurrentCulture,
                        Resources.LicenseViewModel_Upgraded_Core_Licenses_Text, UpgradedCores));
                }

                if (Acs4ToUniversalUpgrades > 0)
                {
                    sb.AppendLine(string.Format(CultureInfo.CurrentCulture,
                        Resources.LicenseViewModel_Acs4ToUniversalUpgrades_Licenses_Text, Acs4ToUniversalUpgrades));
                }

                if (CoreToUniversalUpgrades > 0)
                {
                    sb.AppendLine(string.Format(CultureInfo.CurrentCulture,
                        Resources.LicenseViewModel_CoreToUniversalUpgrades_Licenses_Text,
                        CoreToUniversalUpgrades));
                }

                return sb.ToString();
            }
        }
    }
}
