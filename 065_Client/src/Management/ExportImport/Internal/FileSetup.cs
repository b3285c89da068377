/*
 * Supplies a fixed format version of 1.1 and the default ".json" extension as read-only
 * properties.
 */
namespace Client.Management.ExportImport.Internal
{
    internal static class FileSetup
    {
        public static int VersionMayor => 1;
        public static int VersionMinor => 1;
        public static string DefaultExtension => ".json";
    }
}
