/*
 * Runs a device export through a single parameterless Export call.
 */
namespace Client.Management.ExportImport.Internal.Export
{
    internal interface IDeviceExportService
    {
        void Export();
    }
}
