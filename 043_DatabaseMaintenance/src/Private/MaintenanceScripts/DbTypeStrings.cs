/*
 * Holds three type-name constants, each equal to its own identifier through nameof, so the text
 * follows any rename.
 */
namespace DatabaseMaintenance.Private.MaintenanceScripts
{
    public static class DbTypeStrings
    {
        public const string MainValueObjectBase = nameof(MainValueObjectBase);
        public const string LogValueObjectBase = nameof(LogValueObjectBase);
        public const string RecordingValueObjectBase = nameof(RecordingValueObjectBase);
    }
}
