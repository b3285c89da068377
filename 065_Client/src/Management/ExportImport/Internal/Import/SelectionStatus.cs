/*
 * Lists selection states None, Some and All, valued 0 to 2.
 */
namespace Client.Management.ExportImport.Internal.Import
{
    public enum SelectionStatus
    {
        None,

        Some,

        All
    }
}
