namespace Client.Configuration.GeneralTab.LicenseHandling.UI
{
    using System.Globalization;
    using System.Linq;
    using System.Text;

    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// A license row that shows its key in dash-separated groups and a multi-line summary of its
    /// non-zero counts, and offers both for filtering.
    /// </summary>
    public class LicenseViewModel : IFilterable
    {
        public LicenseViewModel(string licenseKey, bool isBlocked, long cores, long upgradedCores, long universals, long coreToUniversalUpgrades, long acs4ToUniversalUpgrades)
        {
            Parameter.RequiresNotNull(licenseKey);
            // The null check on LicenseKey marks the first chunk, so dashes go only between
            // chunks. For example, chunks ABCD, EFGH and IJ give ABCD-EFGH-IJ. If Batch yields no
            // chunks, LicenseKey stays null.
            foreach (var chars in licenseKey.Batch(4))
            {
                // The cast reuses a chunk that is already a char array; any other chunk is copied
                // with ToArray.
                this.LicenseKey = this.LicenseKey + (this.LicenseKey != null ? "-" : string.Empty) + new string(chars as char[] ?? chars.ToArray());
            }

            this.Cores = cores;
            this.UpgradedCores = upgradedCores;
            this.Universals = universals;
            this.CoreToUniversalUpgrades = coreToUniversalUpgrades;
            this.Acs4ToUniversalUpgrades = acs4ToUniversalUpgrades;
            this.IsBlocked = isBlocked;
        }

        public string LicenseKey { get; private set; }

        public long Cores { get; }

        public long UpgradedCores { get; }

        public long Universals { get; }

        public long CoreToUniversalUpgrades { get; }

        public long Acs4ToUniversalUpgrades { get; }

        public bool IsBlocked { get; }

        public string DetailedLicenseText
        {
            get
            {
                // The text is rebuilt on every read. Each positive count adds one line, and each
                // line, including the last, ends with a newline. Zero or negative counts are left
                // out, so all zeros give an empty string.
                var details = new StringBuilder();
                if (this.Cores > 0)
                {
                    details.AppendLine(string.Format(CultureInfo.CurrentCulture, Properties.Resources.LicenseViewModel_Core_Licenses_Text, this.Cores));
                }

                if (this.UpgradedCores > 0)
                {
                    details.AppendLine(string.Format(CultureInfo.CurrentCulture, Properties.Resources.LicenseViewModel_Upgraded_Core_Licenses_Text, this.UpgradedCores));
                }

                if (this.Universals > 0)
                {
                    details.AppendLine(string.Format(CultureInfo.CurrentCulture, Properties.Resources.LicenseViewModel_Universal_Licenses_Text, this.Universals));
                }

                if (this.CoreToUniversalUpgrades > 0)
                {
                    details.AppendLine(string.Format(CultureInfo.CurrentCulture, Properties.Resources.LicenseViewModel_CoreToUniversalUpgrades_Licenses_Text, this.CoreToUniversalUpgrades));
                }

                if (this.Acs4ToUniversalUpgrades > 0)
                {
                    details.AppendLine(string.Format(CultureInfo.CurrentCulture, Properties.Resources.LicenseViewModel_Acs4ToUniversalUpgrades_Licenses_Text, this.Acs4ToUniversalUpgrades));
                }

                return details.ToString();
            }
        }

        public object[] GetFilterableObjects()
        {
            // Filtering matches the dashed key and the localized detail lines, not the raw key or
            // the raw counts.
            return new object[] { this.LicenseKey, this.DetailedLicenseText };
        }
    }
}
