/*
 * Works out trial time against a fixed 30-day period.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Client.Common.LicenseHandling.Private
{
    internal class TrialCalculator : ITrialCalculator
    {
        private static readonly TimeSpan TrialDays = TimeSpan.FromDays(30);

        /// <summary>
        /// Starts at 30 days and keeps the smallest remainder over all devices, rounded up to whole
        /// days. Accumulated times of 10.5 and 3 days give 19.5, returned as 20. An empty sequence
        /// returns 30, and more than 30 days accumulated gives zero or a negative count.
        /// </summary>
        public int TrialDaysLeft(IEnumerable<TrialDevice> trialDevices)
        {
            var longest = TrialDays;
            foreach (var trialDevice in trialDevices)
            {
                var daysLeft = TrialDays - trialDevice.AccumulatedTimestamp;
                if (daysLeft < longest)
                {
                    longest = daysLeft;
                }
            }

            return (int)Math.Ceiling(longest.TotalDays);
        }

        public string TrialExpiredString(DateTime dateAdded)
        {
            var expiredDate = dateAdded + TrialDays;
            return expiredDate.ToShortDateString();
        }
    }
}
