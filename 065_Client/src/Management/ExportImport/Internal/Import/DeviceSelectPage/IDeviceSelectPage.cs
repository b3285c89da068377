/*
 * A device selection page with click handlers for one device and for select all, plus a position
 * update event.
 */
using System;

namespace Client.Management.ExportImport.Internal.Import.DeviceSelectPage
{
    internal interface IDeviceSelectPage
    {
        event EventHandler UpdateCurrentPositionInGuiTable;

        void DeviceSelectionClicked();

        void SelectAllClicked();
    }
}
