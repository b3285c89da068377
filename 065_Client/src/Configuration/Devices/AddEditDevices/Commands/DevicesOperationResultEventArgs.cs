using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using WindowsClientApi.DeviceHandling.Devices.Obsolete;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    /// <summary>
    /// EventArgs containing results for an operation on multiple devices.
    /// </summary>
    public class DevicesOperationResultEventArgs : EventArgs
    {
        /// <summary>
        /// Creates an instance of the <see cref="DevicesOperationResultEventArgs"/>.
        /// </summary>
        /// <param name="results">The results of the device operation.</param>
        public DevicesOperationResultEventArgs(IEnumerable<DeviceOperationResultDto> results)
        {
            Parameter.RequiresNotNull(results, nameof(results));
            // Copied into a list so handlers get a stable snapshot and repeated reads do not
            // re-run a deferred query.
            Results = results.ToList();
        }

        /// <summary>
        /// The results of the device operation.
        /// </summary>
        public IList<DeviceOperationResultDto> Results { get; private set; }
    }
}
