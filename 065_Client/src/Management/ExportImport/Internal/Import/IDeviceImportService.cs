/*
 * Runs a device import through a single parameterless Import call.
 */
namespace Client.Management.ExportImport.Internal.Import
{
    internal interface IDeviceImportService
    {
        void Import();
    }
}
