/*
 * Turns the upgrade statuses that share one event id into a bindable row for the upgrade progress
 * window. The constructor takes the row's identity, start time, database, caption and mode flags
 * from the first status in the array. It takes progress and the ongoing flag from the last status.
 * Later statuses reach the row only through UpdateUpgradeStatus, which moves duration, progress
 * and the ongoing flag but nothing else. A progress value below zero means "unknown" and sets
 * ProgressIsIndeterminate. GetText picks the caption from the mode: statuses whose
 * IsEntityFramework is true are described by table operation or migration counts, and the rest by
 * version numbers.
 */
namespace ServiceControl.UI.UpgradeProgress.Private
{
    using System;
    using System.Linq;
    using Components.StatusReceiving;
    using CA.Core.Properties;
    using Telvonex.UI.Mvvm;

    internal class UpgradeProgressItemViewModel : ViewModelBase, IUpgradeProgressItemViewModel
    {
        public UpgradeProgressItemViewModel(UpgradeStatus[] upgradeStatuses)
        {
            // First() throws on an empty array, so at least one status is required; the array is
            // taken as being in time order, since its first element gives the start and its last
            // gives the end.
            var firstStatus = upgradeStatuses.First();
            var lastStatus = upgradeStatuses.Last();
            
            this.EventId = firstStatus.EventId;
            this.StartTimeUtc = firstStatus.TimestampUtc;
            this.StartTime = this.StartTimeUtc.ToLocalTime();
            // A missing database name leaves Database null rather than an empty string.
            this.Database = firstStatus.DatabaseName.HasValue ? firstStatus.DatabaseName.ToString() : null;
            this.Text = GetText(firstStatus);
            this.TotalRowCount = firstStatus.TotalRowCount;
            this.IsOperation = firstStatus.Operation.HasValue;
            // The fail and end flags are fixed here from the first status; UpdateUpgradeStatus
            // never changes them.
            this.IsFailState = firstStatus.Mode == UpgradeMode.DatabaseInitializationFailed || firstStatus.Mode == UpgradeMode.DatabaseUpgradeUnsupported;
            this.IsEndState = this.IsFailState || firstStatus.Mode == UpgradeMode.Done;
            // Only Upgrading rows tied to a database get a completion label, an ongoing flag and
            // real progress; every other row keeps IsOngoing false and shows an indeterminate bar.
            if (firstStatus.Mode == UpgradeMode.Upgrading && firstStatus.DatabaseName.HasValue)
            {
                this.FinalizeStatus = Properties.Resources.UpgradeStatus_Completed;
                this.IsOngoing = !lastStatus.IsCompletedStatus;
                // Statuses with IsEntityFramework true report OperationProgress, and false or null
                // report Progress; a missing value becomes -1, which makes the bar indeterminate.
                this.Progress = lastStatus.IsEntityFramework == true ? lastStatus.OperationProgress ?? -1 : lastStatus.Progress ?? -1;
            }
            else
            {
                this.Progress = -1;
            }

            // With a single status Duration stays null; with statuses stamped 10:00:00 and
            // 10:00:05 it becomes 5 seconds.
            if (upgradeStatuses.Length > 1)
            {
                this.Duration = lastStatus.TimestampUtc - firstStatus.TimestampUtc;
            }
        }

        public Guid EventId { get; }

        public DateTime StartTimeUtc { get; }

        public DateTime StartTime
        {
            get { return this.Get<DateTime>(nameof(this.StartTime)); }
            set { this.Set(value, nameof(this.StartTime)); }
        }

        public TimeSpan? Duration
        {
            get { return this.Get<TimeSpan?>(nameof(this.Duration)); }
            set { this.Set(value, nameof(this.Duration)); }
        }

        public string Database
        {
            get { return this.Get<string>(nameof(this.Database)); }
            set { this.Set(value, nameof(this.Database)); }
        }

        public string Text
        {
            get { return this.Get<string>(nameof(this.Text)); }
            set { this.Set(value, nameof(this.Text)); }
        }

        public long? TotalRowCount
        {
            get { return this.Get<long?>(nameof(this.TotalRowCount)); }
            set { this.Set(value, nameof(this.TotalRowCount)); }
        }

        public string FinalizeStatus
        {
            get { return this.Get<string>(nameof(this.FinalizeStatus)); }
            set { this.Set(value, nameof(this.FinalizeStatus)); }
        }
        
        public bool IsOngoing
        {
            get { return this.Get<bool>(nameof(this.IsOngoing)); }
            set { this.Set(value, nameof(this.IsOngoing)); }
        }

        public double Progress
        {
            get { return this.Get<double>(nameof(this.Progress)); }
            set
            {
                // Progress and ProgressIsIndeterminate are set together: -1 sets the flag true,
                // while 0 or 42.5 set it false.
                this.Set(value, nameof(this.Progress));
                this.ProgressIsIndeterminate = value < 0;
            }
        }
        
        public bool ProgressIsIndeterminate
        {
            get { return this.Get<bool>(nameof(this.ProgressIsIndeterminate)); }
            set { this.Set(value, nameof(this.ProgressIsIndeterminate)); }
        }

        public bool IsOperation
        {
            get { return this.Get<bool>(nameof(this.IsOperation)); }
            set { this.Set(value, nameof(this.IsOperation)); }
        }

        public bool IsEndState
        {
            get { return this.Get<bool>(nameof(this.IsEndState)); }
            set { this.Set(value, nameof(this.IsEndState)); }
        }

        public bool IsFailState
        {
            get { return this.Get<bool>(nameof(this.IsFailState)); }
            set { this.Set(value, nameof(this.IsFailState)); }
        }

        public void UpdateUpgradeStatus(UpgradeStatus newStatus)
        {
            // Statuses in any other mode are dropped, so a row's caption, database and flags stay
            // as they were at creation.
            if (newStatus.Mode != UpgradeMode.Upgrading)
                return;
            
            // A completed status only turns IsOngoing off; nothing in this method turns it back
            // on.
            if (newStatus.IsCompletedStatus)
            {
                this.IsOngoing = false;
            }

            // Duration is measured from the row's first status, not from the previous update.
            this.Duration = newStatus.TimestampUtc - this.StartTimeUtc;
            this.Progress = newStatus.IsEntityFramework == true ? newStatus.OperationProgress ?? -1 : newStatus.Progress ?? -1;
        }

        private static string GetText(UpgradeStatus upgradeStatus)
        {
            // Any mode not listed below throws ArgumentException, so an unknown mode fails
            // construction of the row.
            switch (upgradeStatus.Mode)
            {
                case UpgradeMode.Begin:
                    return Properties.Resources.UpgradeStatus_BeginUpgrade;
                case UpgradeMode.Done:
                    return Properties.Resources.UpgradeStatus_UpgradeCompleted;
                case UpgradeMode.BackingUp:
                    return Properties.Resources.UpgradeStatus_BackingUpDatabases;
                case UpgradeMode.Upgrading:
                    
                    // IsEntityFramework false and null are treated alike; such a status shows the
                    // preparing text unless both FromVersion and ToVersion are present.
                    if (upgradeStatus.IsEntityFramework != true)
                    {
                        if (!upgradeStatus.FromVersion.HasValue || !upgradeStatus.ToVersion.HasValue)
                        {
                            return Properties.Resources.UpgradeStatus_PreparingUpgrade;
                        }

                        return ResourceStringExtensions.FormatUI(Properties.Resources.UpgradeStatus_UpgradeStatus, upgradeStatus.FromVersion, upgradeStatus.ToVersion);
                    }

                    return GetOperationText(upgradeStatus);
                case UpgradeMode.DatabaseInitializationFailed:
                    return Properties.Resources.UpgradeStatus_InitializationFailed;
                case UpgradeMode.DatabaseUpgradeUnsupported:
                    if (upgradeStatus.IsEntityFramework != true)
                    {
                        // Unlike the upgrading caption, this one is formatted with FromVersion and
                        // TargetVersion, not ToVersion.
                        return ResourceStringExtensions.FormatUI(Properties.Resources.UpgradeStatus_UnsupportedUpgradeWithVersions, upgradeStatus.FromVersion, upgradeStatus.TargetVersion);
                    }

                    // The downgrade text appears only when IsMigrationDowngrade is true; false and
                    // null both give the upgrade text.
                    return upgradeStatus.IsMigrationDowngrade != true ? Properties.Resources.UpgradeStatus_UnsupportedUpgrade : Properties.Resources.UpgradeStatus_UnsupportedDowngrade;
                default:
                    throw new ArgumentException(nameof(upgradeStatus.Mode));
            }
        }

        private static string GetOperationText(UpgradeStatus upgradeStatus)
        {
            // With an operation, the operation's format receives TargetTable; without one,
            // migration counters such as current 3 and total 7 fill MigrationStatus.
            return upgradeStatus.Operation.HasValue ? ResourceStringExtensions.FormatUI(GetOperationTextFormat(upgradeStatus.Operation.Value), upgradeStatus.TargetTable) : ResourceStringExtensions.FormatUI(Properties.Resources.UpgradeStatus_MigrationStatus, upgradeStatus.MigrationCurrent, upgradeStatus.MigrationTotal);
        }

        private static string GetOperationTextFormat(UpgradeOperation operation)
        {
            // An operation value outside the six cases throws ArgumentOutOfRangeException carrying
            // that value.
            switch (operation)
            {
                case UpgradeOperation.CreateTable:
                    return Properties.Resources.UpgradeStatus_CreateTableOperation;
                case UpgradeOperation.DropTable:
                    return Properties.Resources.UpgradeStatus_DropTableOperation;
                case UpgradeOperation.AlterTable:
                    return Properties.Resources.UpgradeStatus_AlterTableOperation;
                case UpgradeOperation.Insert:
                    return Properties.Resources.UpgradeStatus_InsertOperation;
                case UpgradeOperation.Delete:
                    return Properties.Resources.UpgradeStatus_DeleteOperation;
                case UpgradeOperation.Update:
                    return Properties.Resources.UpgradeStatus_UpdateOperation;
                default:
                    throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
            }
        }
    }
}
