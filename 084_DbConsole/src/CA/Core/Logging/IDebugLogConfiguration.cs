/*
 * Defines string presets for the debug log's maximum file size, threshold and history file count,
 * and an interface to update those settings and activate logging.
 */
namespace CA.Core.Logging
{
    public static class DebugLogConstants
    {
        public const string StandardMaximumFileSize = "24MB";
        public const string StandardThreshold = "INFO";
        public const string VerboseMaximumFileSize = "96MB";
        public const string VerboseThreshold = "DEBUG";

        /// <summary>
        /// Kept as a string like the other presets so it can go straight into
        /// UpdateMaximumHistoryFileAmount.
        /// </summary>
        public const string ServerDebugLogHistoryFileAmount = "10";
    }

    public interface IDebugLogConfiguration
    {
        void UpdateMaximumFileSize(string newMaximumFileSize);
        void UpdateThreshold(string newThreshold);
        void UpdateMaximumHistoryFileAmount(string newMaximumHistoryFileAmount);
        void Activate();
        bool IsUsingCustomFile();
    }
}
