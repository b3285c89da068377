/*
 * A status that ties one device to fixed resource strings for brute-force protection having been
 * triggered.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;

namespace Client.Management.DeviceManagement.List.DeviceList.Status
{
    internal class BruteForceTriggeredStatus : ViewModelBase, IStatusViewModel
    {
        public BruteForceTriggeredStatus(DeviceViewModel deviceViewModel)
        {
            DeviceViewModel = deviceViewModel;
        }

        public DeviceViewModel DeviceViewModel { get; }

        /// <summary>
        /// Both texts are read again from Resources on every get, never cached.
        /// </summary>
        public string Description => Resources.BruteForceProtectionTriggered_Status;

        public string ExtendedDescription => Resources.BruteForceProtectionTriggered_Description;
    }
}
