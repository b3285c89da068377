namespace AcsCore.RecordingStorage
{
    /// <summary>
    /// 32 * 1024^3 = 34,359,738,368 bytes, kept as double.
    /// </summary>
    public static class RecordingStorageConstants
    {
        /// <summary>
        /// Minimum account size to purchase in bytes
        /// </summary>
        public const double MinimumAccountSizeTotal = 32.0 * 1024 * 1024 * 1024;    // 32GB
    }
}
