/*
 * Computes trial days left and an expiry string from an added date.
 */
using System;
using System.Collections.Generic;

namespace Client.Common.LicenseHandling
{
    public interface ITrialCalculator
    {
        int TrialDaysLeft(IEnumerable<TrialDevice> trialDevices);
        string TrialExpiredString(DateTime dateAdded);
    }
}
