/*
 * Decides whether the extension alert should appear, keeping its state in three client registry
 * values: a hide marker, an expiry time and a version number. ShouldDisplayAdmExtendAlert first
 * resets that state when the version value is missing. It then requires the current time to be
 * inside a fixed calendar window, the hide marker to be absent or not "set", and the stored expiry
 * to be in the future. CreateAdmExtendInfoKey writes the marker that the dialog's view model sets
 * when the user opts out.
 */
using System;
using System.Globalization;
using Client.Common.ClientRegistry;

namespace Client.Application.LogOn.Private.AdmExtendAlert
{
    internal class AdmExtendAlertService : IAdmExtendAlertService
    {
        private const int DaysToDisplayAlert = 90;
        private const int AdmExtendAlertVersion = 2;
        private const string HideAdmExtendInfoKey = "HideAdmExtendInfo";
        private const string AdmExtendDateKey = "AdmExtendDate";
        private const string AdmExtendVersionKey = "AdmExtendVersion";
        private readonly IClientRegistryAccessor registryAccessor;

        public AdmExtendAlertService(IClientRegistryAccessor registryAccessor)
        {
            this.registryAccessor = registryAccessor;
        }

        public bool ShouldDisplayAdmExtendAlert()
        {
            CheckAdmExtendVersion();
            // The && operators short-circuit, so the expiry value is only read, and written on
            // first use, when the calendar check passes and the marker is not set.
            return CheckInsideDateWindow() && !CheckAdmExtendInfoKeySet() && CheckAdmExtendDateKey();
        }

        public void CreateAdmExtendInfoKey() => registryAccessor.TrySet(HideAdmExtendInfoKey, "set");

        private bool CheckAdmExtendDateKey()
        {
            var now = DateTime.Now;

            registryAccessor.TryGet(AdmExtendDateKey, out string date);

            DateTime expirationDate;
            if (date == null)
            {
                // With no stored value, a 90-day display period starts now: a first check on day 0
                // stores day 90, and the alert keeps showing until then.
                expirationDate = now + TimeSpan.FromDays(DaysToDisplayAlert);
                _ = registryAccessor.TrySet(AdmExtendDateKey, expirationDate.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                // Reads back text written with the invariant culture; Convert.ToDateTime throws
                // FormatException for text it cannot parse.
                expirationDate = Convert.ToDateTime(date, CultureInfo.InvariantCulture);
            }

            return now < expirationDate;
        }

        private bool CheckAdmExtendInfoKeySet()
        {
            registryAccessor.TryGet(HideAdmExtendInfoKey, out string value);

            if (value == null)
            {
                return false;
            }

            // The match ignores case, so "SET" also hides the alert, while the empty string
            // written on a version reset does not.
            return value.Equals("set", StringComparison.OrdinalIgnoreCase);
        }

        private static bool CheckInsideDateWindow()
        {
            var begin = new DateTime(2020, 08, 21);
            var end = new DateTime(2021, 08, 23);
            var now = DateTime.Now;
            return now >= begin && now < end;
        }

        /// <summary>
        /// Runs its body only when no version value exists: it clears the marker, starts a fresh
        /// 90-day expiry and records version 2, so an earlier opt-out stops hiding the alert.
        /// </summary>
        private void CheckAdmExtendVersion()
        {
            registryAccessor.TryGet(AdmExtendVersionKey, out string version);

            if (version == null)
            {
                var now = DateTime.Now;
                _ = registryAccessor.TrySet(HideAdmExtendInfoKey, string.Empty);
                var expirationDate = now + TimeSpan.FromDays(DaysToDisplayAlert);
                _ = registryAccessor.TrySet(AdmExtendDateKey, expirationDate.ToString(CultureInfo.InvariantCulture));
                _ = registryAccessor.TrySet(AdmExtendVersionKey, AdmExtendAlertVersion);
            }
        }
    }
}
