/*
 * An export dialog that gives its desired height and a hook for unchecking encrypt.
 */
namespace Client.Management.ExportImport.Internal.Export
{
    internal interface IDeviceExportDialog
    {
        int DesiredHeight { get; }

        void EncryptCheckboxUnchecked();
    }
}
