/*
 * Shared state of the import wizard: the server and device rows, the selected server index, and
 * selection bookkeeping. Its helpers apply one change to every device row.
 */
using System.Collections.Generic;

namespace Client.Management.ExportImport.Internal.Import
{
    public class WizardDataRoot
    {
        public List<WizardDataServer> DataServers { get; set; }

        public List<WizardDataDevice> DataDevices { get; set; }

        public int ServerSelectedIndex { get; set; }

        public bool WasCheckedBeforeSelectAllOrNoneIsValid { get; set; }

        public SelectionStatus SelectionStatus { get; set; }

        /// <summary>
        /// Both helpers walk DataDevices, so it must be set before either is called.
        /// </summary>
        public void SetDeviceSelectIsEnabled(bool enabled)
        {
            foreach (var deviceData in DataDevices)
            {
                deviceData.DeviceSelectIsEnabled = enabled;
            }
        }

        public void NotifySelectServerChanged()
        {
            foreach (var deviceData in DataDevices)
            {
                deviceData.NotifySelectServerChanged();
            }
        }
    }
}
