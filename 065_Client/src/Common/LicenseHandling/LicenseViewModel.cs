/*
 * Presents one license to the UI. It holds a hyphen-grouped key and its per-type license counts,
 * and it builds a localized multi-line summary of the counts. Convert creates one per license
 * transfer object. IFilterable exposes the key and the summary text, so a filter can match on
 * either.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using Telvonex.UI.Mvvm;
using Client.Properties;
using Telvonex.Core.Contracts;

namespace Client.Common.LicenseHandling
{
    public class LicenseViewModel : IFilterable
    { 
        public LicenseViewModel(string licenseKey, bool isBlocked, long cores, long upgradedCores, long universals, long coreToUniversalUpgrades, long acs4ToUniversalUpgrades)
        {
            // A null key is rejected before grouping.
            Parameter.RequiresNotNull(licenseKey);

            // Splits the key into groups of four characters joined with hyphens; a 12-character
            // key becomes three four-character groups. The null check leaves the first group
            // unprefixed. If the key yields no groups, LicenseKey stays null.
            foreach (var entry in licenseKey.Batch(4))
            {
                this.LicenseKey += (this.LicenseKey != null ? "-" : string.Empty) + new string(entry.ToArray());
            }

            Cores = cores;
            UpgradedCores = upgradedCores;
            Universals = universals;
            CoreToUniversalUpgrades = coreToUniversalUpgrades;
            Acs4ToUniversalUpgrades = acs4ToUniversalUpgrades;
            IsBlocked = isBlocked;
        }

        public string LicenseKey { get; private set; }

        public long Cores { get; }

        public long UpgradedCores { get; }

        public long Universals { get; }

        public long CoreToUniversalUpgrades { get; }

        public long Acs4ToUniversalUpgrades { get; }

        public bool IsBlocked { get; }

        /// <summary>
        /// Rebuilt on every read. It adds one localized line for each count above zero, in a fixed
        /// order. Zero or negative counts produce no line, so a license with all counts zero yields
        /// an empty string.
        /// </summary>
        public string DetailedLicenseText
        {
            get
            {
                var sb = new StringBuilder();

                if (Cores > 0)
                {
                    sb.AppendLine(string.Format(CultureInfo.CurrentCulture, Resources.LicenseViewModel_Core_Licenses_Text, Cores));
                }

                if (UpgradedCores > 0)
                {
                    sb.AppendLine(string.Format(CultureInfo.CurrentCulture, Resources.LicenseViewModel_Upgraded_Core_Licenses_Text, UpgradedCores));
                }

                if (Universals > 0)
                {
                    sb.AppendLine(string.Format(CultureInfo.CurrentCulture, Resources.LicenseViewModel_Universal_Licenses_Text, Universals));
                }

                if (CoreToUniversalUpgrades > 0)
                {
                    sb.AppendLine(string.Format(CultureInfo.CurrentCulture, Resources.LicenseViewModel_CoreToUniversalUpgrades_Licenses_Text, CoreToUniversalUpgrades));
                }

                if (Acs4ToUniversalUpgrades > 0)
                {
                    sb.AppendLine(string.Format(CultureInfo.CurrentCulture, Resources.LicenseViewModel_Acs4ToUniversalUpgrades_Licenses_Text, Acs4ToUniversalUpgrades));
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// The formatted key and the detailed text are the values a filter can match against.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[] { LicenseKey, DetailedLicenseText };
        }
    }
}
