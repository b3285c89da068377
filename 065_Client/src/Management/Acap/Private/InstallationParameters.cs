using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Client.Management.Acap.Private.UI;

namespace Client.Management.Acap.Private
{
    /// <summary>
    /// The installation parameters required by the wizard.
    /// </summary>
    internal class InstallationParameters
    {
        /// <summary>Initializes a new instance of the <see cref="InstallationParameters"/> class.</summary>
        /// <param name="applicationFilePath">The path to the ACAP application file (.eap).</param>
        /// <param name="applicationName">The raw application name.</param>
        /// <param name="devices">The list of devices to install the application on.</param>
        internal InstallationParameters(string applicationFilePath, string applicationName, IList<InstallWizardDevice> devices)
        {
            // The path must be non-blank, the name only non-null (it may be empty), and at least
            // one device is required. The setters are private, so these values are fixed once the
            // constructor has checked them.
            Parameter.RequiresNotNullOrWhiteSpace(applicationFilePath);
            Parameter.RequiresNotNull(applicationName);
            Parameter.RequiresNotNull(devices);
            Parameter.Requires(devices.Any());

            ApplicationFilePath = applicationFilePath;
            ApplicationName = applicationName;
            Devices = devices;
        }

        internal string ApplicationFilePath { get; private set; }

        internal string ApplicationName { get; private set; }

        internal IList<InstallWizardDevice> Devices { get; private set; }
    }
}
