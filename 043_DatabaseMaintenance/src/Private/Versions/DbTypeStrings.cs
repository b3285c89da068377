/*
 * Type strings stored in databases that IsCompatible and the maintenance hooks compare against.
 */
namespace DatabaseMaintenance.Private.Versions
{
    public static class DbTypeStrings
    {
        public static string MainValueObjectBase => "MainValueObjectBase";
        public static string LogValueObjectBase => "LogValueObjectBase";
        public static string RecordingValueObjectBase => "RecordingValueObjectBase";
    }
}
