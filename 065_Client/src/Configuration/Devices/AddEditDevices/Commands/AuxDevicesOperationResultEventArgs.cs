/*
 * Carries aux device operation results as event data. The constructor checks for null and copies
 * the input with ToList, so Results no longer depends on the source sequence.
 */
using Telvonex.Core.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    public class AuxDevicesOperationResultEventArgs : System.EventArgs
    {
        public AuxDevicesOperationResultEventArgs(IEnumerable<AuxDeviceOperationResult> results)
        {
            Parameter.RequiresNotNull(results);
            Results = results.ToList();
        }

        public IList<AuxDeviceOperationResult> Results { get; private set; }
    }
}
