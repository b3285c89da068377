/*
 * Builds an immutable snapshot of a database upgrade progress message for this component. The
 * public Create method maps the incoming message's mode and operation enums onto local enums and
 * copies the remaining fields. It returns null when the mode cannot be mapped. Derived flags such
 * as IsCompletedStatus let callers tell whether the reported step has finished without reading raw
 * numbers.
 */
namespace ServiceControl.Components.StatusReceiving
{
    using System;
    using Telvonex.Core.Logging;
    using CA.Core.ServiceControlCommunication.Messages;
    using WindowsClientApi.Common;
    
    public class UpgradeStatus
    {
        /// <summary>
        /// Each read builds a new instance with a fresh EventId and a default TimestampUtc. All
        /// optional fields are left null.
        /// </summary>
        public static UpgradeStatus Done => new(UpgradeMode.Done)
        {
        };

        private UpgradeStatus(UpgradeMode mode)
        {
            Mode = mode;
        }

        /// <summary>
        /// Defaults to a new Guid so instances from Done are distinct; Create overwrites it with
        /// the message's id.
        /// </summary>
        public Guid EventId { get; private set; } = Guid.NewGuid();

        public UpgradeMode Mode { get; }

        public DateTime TimestampUtc { get; private set; }

        public DatabaseName? DatabaseName { get; private set; }

        public bool? IsEntityFramework { get; private set; }

        public bool? IsMigrationDowngrade { get; private set; }

        public int? MigrationCurrent { get; private set; }

        public int? MigrationTotal { get; private set; }

        public int? FromVersion { get; private set; }

        public int? ToVersion { get; private set; }

        public int? TargetVersion { get; private set; }

        public double? Progress { get; private set; }

        public UpgradeOperation? Operation { get; private set; }

        public string TargetTable { get; private set; }

        public long? TotalRowCount { get; private set; }

        public double? OperationProgress { get; private set; }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this reads as Progress &gt;= 1 ||
        /// (HasOperation &amp;&amp; OperationProgress &gt;= 1), and a null value compares as false.
        /// Example: Progress 0.4, Operation Insert, OperationProgress 1.0 gives true. Progress null
        /// with no Operation gives false.
        /// </summary>
        public bool IsCompletedStatus => this.Progress >= 1 || this.HasOperation && this.OperationProgress >= 1;

        public bool HasOperation => this.Operation.HasValue;

        public bool HasOperationProgress => this.OperationProgress.HasValue;

        /// <summary>
        /// Callers must handle a null result, which is returned when ConvertMode does not recognise
        /// the mode. An unknown operation does not cause a null result; it only leaves Operation
        /// null.
        /// </summary>
        public static UpgradeStatus Create(DatabaseUpgradeStatusEvent statusEvent)
        {
            UpgradeMode? mode = ConvertMode(statusEvent.Mode);

            if (!mode.HasValue)
            {
                return null;
            }

            return new UpgradeStatus(mode.Value)
            {
                EventId = statusEvent.EventId,
                TimestampUtc = statusEvent.TimestampUtc,
                DatabaseName = statusEvent.DatabaseName,
                IsEntityFramework = statusEvent.IsEntityFramework,
                IsMigrationDowngrade = statusEvent.IsMigrationDowngrade,
                MigrationCurrent = statusEvent.MigrationCurrent,
                MigrationTotal = statusEvent.MigrationTotal,
                FromVersion = statusEvent.FromVersion,
                ToVersion = statusEvent.ToVersion,
                TargetVersion = statusEvent.TargetVersion,
                Progress = statusEvent.Progress,
                Operation = ConvertOperation(statusEvent.Operation),
                TargetTable = statusEvent.TargetTable,
                TotalRowCount = statusEvent.TotalRowCount,
                OperationProgress = statusEvent.OperationProgress
            };
        }

        /// <summary>
        /// TimestampUtc is written as raw ticks rather than a formatted date, and null optional
        /// values appear as empty text after the equals sign.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(EventId)}={EventId},{nameof(Mode)}={Mode},{nameof(TimestampUtc)}={TimestampUtc.Ticks},{nameof(DatabaseName)}={DatabaseName},{nameof(IsEntityFramework)}={IsEntityFramework},{nameof(IsMigrationDowngrade)}={IsMigrationDowngrade},{nameof(MigrationCurrent)}={MigrationCurrent},{nameof(MigrationTotal)}={MigrationTotal},{nameof(FromVersion)}={FromVersion},{nameof(ToVersion)}={ToVersion},{nameof(TargetVersion)}={TargetVersion},{nameof(Progress)}={Progress},{nameof(Operation)}={Operation},{nameof(TargetTable)}={TargetTable},{nameof(TotalRowCount)}={TotalRowCount},{nameof(OperationProgress)}={OperationProgress}";
        }

        /// <summary>
        /// The mapping is many-to-one. Upgrading and MoreBackups both become Upgrading, and both
        /// too-old and too-new database cases collapse into DatabaseUpgradeUnsupported. Any other
        /// value is logged and yields null.
        /// </summary>
        private static UpgradeMode? ConvertMode(DatabaseUpgradeMode mode)
        {
            switch (mode)
            {
                case DatabaseUpgradeMode.Begin:

                    return UpgradeMode.Begin;

                case DatabaseUpgradeMode.Done:

                    return UpgradeMode.Done;

                case DatabaseUpgradeMode.BackingUp:

                    return UpgradeMode.BackingUp;

                case DatabaseUpgradeMode.Upgrading:
                case DatabaseUpgradeMode.MoreBackups:

                    return UpgradeMode.Upgrading;

                case DatabaseUpgradeMode.DatabaseInitializationFailed:

                    return UpgradeMode.DatabaseInitializationFailed;

                case DatabaseUpgradeMode.DatabaseTooOldToBackUp:
                case DatabaseUpgradeMode.DatabaseTooNewToUpgrade:

                    return UpgradeMode.DatabaseUpgradeUnsupported;

                default:

                    Log.Info($"Unknown database upgrade mode: {mode}");
                    return null;
            }
        }

        /// <summary>
        /// A null operation returns null without logging. Only a non-null value that matches no
        /// case is logged before returning null.
        /// </summary>
        private static UpgradeOperation? ConvertOperation(DatabaseUpgradeOperation? operation)
        {
            if (operation != null)
            {
                switch (operation.Value)
                {
                    case DatabaseUpgradeOperation.CreateTable:

                        return UpgradeOperation.CreateTable;

                    case DatabaseUpgradeOperation.DropTable:

                        return UpgradeOperation.DropTable;

                    case DatabaseUpgradeOperation.AlterTable:

                        return UpgradeOperation.AlterTable;

                    case DatabaseUpgradeOperation.Insert:

                        return UpgradeOperation.Insert;

                    case DatabaseUpgradeOperation.Delete:

                        return UpgradeOperation.Delete;

                    case DatabaseUpgradeOperation.Update:

                        return UpgradeOperation.Update;

                    default:

                        Log.Info($"Unknown database upgrade operation: {operation}");
                        return null;
                }
            }

            return null;
        }
    }
}
