using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Modules.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.WPF;

using Client.Management.AssignIP.Communication;
using Client.Management.Common.Devices;
using Client.Properties;

namespace Client.Management.AssignIP
{
    public class IPSettings : IIPSettings
    {
        private readonly Telvonex.ClientCommunication.IServiceBaseProvider serviceBaseProvider;
        private readonly IViewService viewService;
        private readonly ITaskProgressService taskProgressService;

        public IPSettings(
            Telvonex.ClientCommunication.IServiceBaseProvider serviceBaseProvider,
            IViewService viewService,
            ITaskProgressService taskProgressService)
        {
            this.serviceBaseProvider = serviceBaseProvider;
            this.viewService = viewService;
            this.taskProgressService = taskProgressService;
        }

        /// <summary>
        /// Returns null when the user cancels the progress dialog, which is not the same as an
        /// empty list of addresses.
        /// </summary>
        public IList<string> FindFreeAddresses(Window owner, ServerId serverId, string ipAddressRange, int count, string subnetMask)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNullOrWhiteSpace(ipAddressRange);
            Parameter.RequiresNotNullOrWhiteSpace(subnetMask);

            var facade = ServiceLocator.Get<AssignIpAddressFacadeCaller>();

            var tokenSource = new CancellationTokenSource();            

            // The task starts before the progress dialog opens; the dialog gets the same token
            // source so it can cancel the search.
            Task<IList<string>> task = facade.FindFreeAddressesAsync(serverId, ipAddressRange, count, subnetMask, tokenSource.Token);

            var options = new TaskProgressOptions(owner.Title, Resources.CameraManagement_SearchingForAvailableAddresses, Resources.CameraManagement_AssignIP_FailedFind, 3);

            // Blocks until the task ends, so the task is finished before IsCanceled or Result is
            // read.
            taskProgressService.ShowProgress(owner, task, options, new UncertainProgressFaker(), tokenSource);

            if (task.IsCanceled)
            {                
                return null;
            }

            // If the task faulted, reading Result throws AggregateException to the caller.
            return task.Result;
        }

        /// <summary>
        /// Returns false when the check fails or is cancelled, so false can also mean "unknown". A
        /// warning is shown only for failures, not for cancellation.
        /// </summary>
        public bool IsAddressAvailable(Window owner, ServerId serverId, string ipAddress)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNullOrWhiteSpace(ipAddress);            

            using (var dialog = new ProgressDialog())
            {
                dialog.Title = owner.Title;
                dialog.Owner = owner;
                

                dialog.Description = Resources.CameraManagement_CheckingIfAddressIsAvailable;

                AssignIPService service = serviceBaseProvider.GetService<AssignIPService>(serverId);

                var task = service.CreateIsAddressAvailableTask(ipAddress);

                dialog.AsyncTask = task;

                // ShowDialog returns true only when the task completes successfully; failure and
                // cancel both take the other branches.
                if (dialog.ShowDialog() == true)
                {
                    return task.IsAvailable;
                }
                else if (!task.IsCancelEnforced)
                {
                    Log.Error("IsAddressAvailable failed {0}", dialog.AsyncTaskCompleted.Error);

                    this.viewService.ShowMessageBox(
                        owner,
                        Resources.CameraManagement_AssignIP_FailedAddressAvailable,
                        owner.Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }

                return false;
            }
        }

        public bool FindDiscoverableDevice(Window owner, ServerId serverId, DeviceDO device)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(device);
            
            return FindDiscoverableDevices(
                owner, 
                serverId,
                new List<DeviceDO> { device });
        }

        /// <summary>
        /// Returns true when every device was located, or when some were not and the user chose to
        /// continue. Returns false on failure, cancellation or a "No" answer.
        /// </summary>
        public bool FindDiscoverableDevices(Window owner, ServerId serverId, IList<DeviceDO> devices)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(devices);
            
            using (var dialog = new ProgressDialog())
            {
                AssignIPService service = serviceBaseProvider.GetService<AssignIPService>(serverId);

                // Throws if any device has a null Id, because Value is read directly.
                var task = service.CreateFindDiscoverableDevicesTask(devices.Select(device => device.Id.Value).ToList());

                dialog.AsyncTask = task;
                dialog.Owner = owner;

                dialog.Title = Resources.CameraManagement_AssignIP;
                dialog.Description = devices.Count == 1
                        ? Resources.CameraManagement_AssignIPLocatingDevice 
                        : Resources.CameraManagement_AssignIPLocatingDevices;

                if (dialog.ShowDialog() == true)
                {
                    // A count mismatch means some devices were not found from the server; a
                    // duplicate device in the list also causes a mismatch and so triggers the
                    // warning.
                    if (task.DiscoveredDevices.Count != devices.Count)
                    {
                        return this.viewService.ShowMessageBox(
                             owner,
                             Resources.CameraManagement_AssignIPWarnNonLocalDevices,
                             Resources.CameraManagement_AssignIP,
                             MessageBoxButton.YesNo,
                             MessageBoxImage.Warning) == MessageBoxResult.Yes;
                    }

                    return true;
                }
                else if (!task.IsCancelEnforced)
                {
                    Log.Error("FindDiscoverableDevices failed {0}", dialog.AsyncTaskCompleted.Error);

                    this.viewService.ShowMessageBox(
                        owner,
                        Resources.CameraManagement_AssignIP_FailedFindDiscoverable,
                        owner.Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }
            }           

            return false;
        }        
    }
}
