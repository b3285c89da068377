using System.Windows;
using Telvonex.Core.Logging;
using Client.Common.UI;
using Client.Management.Common.Devices;
using Client.Properties;
using TelvonexResources = Client.Properties.Resources;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Telvonex.UI.Controls.Progress;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    /// <summary>
    /// A device name which keeps track if it is temporary (automatically generated) or set by the user
    /// </summary>
    internal class DiscoveredDeviceName
    {
        /// <summary>
        /// Keeping the temporary flag lets later code tell a generated name from one the user
        /// typed, for example to replace only generated names.
        /// </summary>
        public DiscoveredDeviceName(string name, bool isTemporary)
        {
            Name = name;
            IsTemporary = isTemporary;
        }

        public string Name { get; }

        public bool IsTemporary { get; }
    }
}
