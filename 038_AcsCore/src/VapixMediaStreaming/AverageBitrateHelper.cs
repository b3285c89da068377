/*
 * Converts between a storage budget in GB, a retention time and an average bitrate in kbit/s. It
 * counts one GB as 1024 × 1024 × 8 kbit and caps retention at 3652 days before either conversion.
 */
namespace AcsCore.VapixMediaStreaming
{
    using System;
    using static System.Math;

    public static class AverageBitrateHelper
    {
        private const int DefaultMaxAverageBitrateKbit = 100 * 1000; // 100 Mbits / second
        private const int MaxRetentionTimeDays = 3652; // 10 years
        public static int CalculateAverageBitrate(int maxStorageSpaceGB, int? maxAverageBitrateKbit, TimeSpan retentionTime)
        {
            // Example: 1 GB over one day gives 8388608 / 86400 ≈ 97 kbit/s. That wins over the
            // 100000 default unless a lower cap is passed.
            var maximumStorageSpaceBasedAverageBitrateInKbit = (int)(maxStorageSpaceGB * (1024.0 * 1024 * 8) /
                EnsureValidRetentionTime(retentionTime).TotalSeconds);
            return Min(maxAverageBitrateKbit ?? DefaultMaxAverageBitrateKbit, maximumStorageSpaceBasedAverageBitrateInKbit);
        }

        public static int CalculateMaxStorageSpace(int averageBitrateKbit, TimeSpan retentionTime)
        {
            return (int)(averageBitrateKbit * EnsureValidRetentionTime(retentionTime).TotalSeconds / (1024.0 * 1024 * 8));
        }

        public static TimeSpan EnsureValidRetentionTime(TimeSpan retentionTime)
        {
            return TimeSpan.FromDays(Min(MaxRetentionTimeDays, retentionTime.TotalDays));
        }
    }
}
