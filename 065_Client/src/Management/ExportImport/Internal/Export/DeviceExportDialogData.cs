/*
 * Holds the values the export dialog edits and the export service reads back after OK.
 * GuiDataServers and DefaultFileNamePerServer are built in the same sorted server order, and
 * ServerSelectedIndex indexes both.
 */
using System.Collections.Generic;

namespace Client.Management.ExportImport.Internal.Export
{
    internal class DeviceExportDialogData
    {
        public bool Encrypt { get; set; }
        public string PassPhrase { get; set; }
        public string FolderPath { get; set; }
        public List<string> DefaultFileNamePerServer { get; set; }
        public string FileName { get; set; }
        public List<GuiDataServer> GuiDataServers { get; set; }
        public int ServerSelectedIndex { get; set; }
        public bool OpenFolderWhenFinished { get; set; }
    }
}
