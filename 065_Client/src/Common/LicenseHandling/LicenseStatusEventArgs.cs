/*
 * Event payload that carries a LicenseStatus, raised after a license state has been imported.
 */
using System;

namespace Client.Common.LicenseHandling
{
    public class LicenseStatusEventArgs : EventArgs
    {
        public LicenseStatusEventArgs(LicenseStatus licenseStatus)
        {
            this.LicenseStatus = licenseStatus;
        }

        public LicenseStatus LicenseStatus { get; private set; }
    }
}
