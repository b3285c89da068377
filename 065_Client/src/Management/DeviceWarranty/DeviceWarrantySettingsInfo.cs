/*
 * Immutable holder for three device warranty settings values, all set once through the
 * constructor: whether the login info is suppressed from showing again, the current login's
 * optional expiry time, and whether the last attempt to open a browser for OAuth login failed.
 */
namespace Client.Management.DeviceWarranty
{
    using System;

    public class DeviceWarrantySettingsInfo
    {
        public DeviceWarrantySettingsInfo(
            bool loginInfoDoNotShowAgainStatus,
            DateTime? currentLoginExpireTime,
            bool lastTryToOpenBrowserForOauthLoginFailed)
        {
            this.LoginInfoDoNotShowAgainStatus = loginInfoDoNotShowAgainStatus;
            this.CurrentLoginExpireTime = currentLoginExpireTime;
            this.LastTryToOpenBrowserForOauthLoginFailed = lastTryToOpenBrowserForOauthLoginFailed;
        }

        public bool LoginInfoDoNotShowAgainStatus { get; }
        public DateTime? CurrentLoginExpireTime { get; }
        public bool LastTryToOpenBrowserForOauthLoginFailed { get; }
    }
}
