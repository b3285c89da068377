/*
 * LicenseStatus is an immutable snapshot of one server's license state, built from a transfer
 * object by Convert.ToLicenseStatus and passed to subscribers, events and the splash logic. The
 * constructor copies every value as given. The derived members are computed on each read from the
 * three device collections, so those collections must not be null. Devices flagged IsNonLicensable
 * are left out of every device count. IsSystemUnlicensed is what the message service uses to
 * decide whether a server needs a license splash.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Client.Common.LicenseHandling
{
    using Telvonex.ClientCommunication.Servers;

    public class LicenseStatus
    {
        public LicenseStatus(
            ServerId serverId,
            bool isReliable,
            bool isFullyLicensed,
            bool isNvr,
            bool isUpgraded,
            LicenseMode licenseMode,
            int numberOfCoreLicensedNeeded,
            int numberOfUniversalLicensesNeeded,
            int numberCoreAdded,
            int numberOfUniversalAdded,
            IReadOnlyCollection<LicenseViewModel> licenses,
            IReadOnlyCollection<LicenseUnit> licensedDevices,
            IReadOnlyCollection<TrialDevice> trialDevices,
            IReadOnlyCollection<LicenseNeed> expiredTrialDevices)
        {
            this.ServerId = serverId;
            this.IsReliable = isReliable;
            this.IsFullyLicensed = isFullyLicensed;
            this.IsNvr = isNvr;
            this.IsUpgraded = isUpgraded;
            this.LicenseMode = licenseMode;
            this.NumberOfCoreLicensesNeeded = numberOfCoreLicensedNeeded;
            this.NumberOfUniversalLicensesNeeded = numberOfUniversalLicensesNeeded;
            this.NumberCoreAdded = numberCoreAdded;
            this.NumberOfUniversalAdded = numberOfUniversalAdded;
            this.Licenses = licenses;
            this.LicensedDevices = licensedDevices;
            this.TrialDevices = trialDevices;
            this.ExpiredTrialDevices = expiredTrialDevices;
        }

        public ServerId ServerId { get; private set; }

        public bool IsReliable { get; }

        /// <summary>
        /// True when any expired trial device exists, whether or not it is flagged non-licensable.
        /// </summary>
        public bool HasUnlicensedDevices => this.ExpiredTrialDevices.Any();

        public bool HasTrialDevices => this.TrialDevices.Any();

        public bool IsFullyLicensed { get; }

        public bool IsNvr { get; }

        public bool IsUpgraded { get; }

        public LicenseMode LicenseMode { get; }

        public int NumberOfCoreLicensesNeeded { get; }

        public int NumberOfUniversalLicensesNeeded { get; }

        public int NumberCoreAdded { get; }

        public int NumberOfUniversalAdded { get; }

        /// <summary>
        /// Total licenses still needed. For example, 2 core plus 3 universal gives 5.
        /// </summary>
        public int LicenseNeed => this.NumberOfCoreLicensesNeeded + this.NumberOfUniversalLicensesNeeded;

        public IReadOnlyCollection<LicenseViewModel> Licenses { get; private set; }

        public IReadOnlyCollection<LicenseUnit> LicensedDevices { get; }

        public IReadOnlyCollection<TrialDevice> TrialDevices { get; }

        public IReadOnlyCollection<LicenseNeed> ExpiredTrialDevices { get; }

        /// <summary>
        /// Counts licensable devices across all three collections. For example, 3 licensed devices
        /// with 1 flagged non-licensable, 2 trial devices and 1 expired trial device give 2 + 2 + 1
        /// = 5.
        /// </summary>
        public int NumberOfDevices
        {
            get { return this.LicensedDevices.Count(d => !d.IsNonLicensable) + this.TrialDevices.Count(d => !d.IsNonLicensable) + this.ExpiredTrialDevices.Count(d => !d.IsNonLicensable); }
        }

        public int NumberOfLicensedDevices
        {
            get { return this.LicensedDevices.Count(d => !d.IsNonLicensable); }
        }

        /// <summary>
        /// Unlicensed covers both devices still in trial and devices whose trial has expired.
        /// </summary>
        public int NumberOfUnlicensedDevices
        {
            get { return this.TrialDevices.Count(d => !d.IsNonLicensable) + this.ExpiredTrialDevices.Count(d => !d.IsNonLicensable); }
        }

        /// <summary>
        /// With includeTrial false, only expired trials count. A system with only active trial
        /// devices is then reported as licensed, but as unlicensed when includeTrial is true.
        /// </summary>
        public bool IsSystemUnlicensed(bool includeTrial)
        {
            return includeTrial ? this.HasUnlicensedDevices || this.HasTrialDevices : this.HasUnlicensedDevices;
        }

        /// <summary>
        /// Uses the invariant culture, so booleans and numbers format the same under any user
        /// locale. Device collections and license details are not included.
        /// </summary>
        public override string ToString()
        {
            string format = "IsFullyLicensed {0}, IsUpgraded {1}, IsReliable {2}, LicenseMode {3}, CoreNeed {4}, UniversalNeed {5}";
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, format, IsFullyLicensed, IsUpgraded, IsReliable, LicenseMode, NumberOfCoreLicensesNeeded, NumberOfUniversalLicensesNeeded);
        }
    }
}
