/*
 * Represents one entry in an upgrade progress list, with timing, database, row count, progress and
 * state flags, and a method that takes a new UpgradeStatus.
 */
using System;
using ServiceControl.Components.StatusReceiving;

namespace ServiceControl.UI.UpgradeProgress
{
    public interface IUpgradeProgressItemViewModel
    {
        Guid EventId { get; }
        /// <summary>
        /// StartTimeUtc is read-only while StartTime is settable, so the two are kept separately.
        /// </summary>
        DateTime StartTimeUtc { get; }

        DateTime StartTime { get; set; }

        /// <summary>
        /// Nullable, so an entry can lack a duration, just as it can lack a total row count.
        /// </summary>
        TimeSpan? Duration { get; set; }

        string Database { get; set; }

        string Text { get; set; }

        long? TotalRowCount { get; set; }

        string FinalizeStatus { get; set; }

        bool IsOngoing { get; set; }

        double Progress { get; set; }

        bool ProgressIsIndeterminate { get; set; }
        
        bool IsOperation { get; set; }
        
        bool IsEndState { get; set; }
        
        bool IsFailState { get; set; }

        void UpdateUpgradeStatus(UpgradeStatus newStatus);
    }
}
