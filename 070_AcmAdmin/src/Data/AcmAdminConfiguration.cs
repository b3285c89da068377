/*
 * Supplies the service control UI with this product's settings. The window title comes from the
 * injected product information, the backup note and service-state tooltips come from this
 * assembly's resources, and one console communication object is created in the constructor.
 * Because the class is a single instance, every consumer gets that same console object.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Telvonex.Core.DependencyInjection;
using CA.Core.ApplicationSettings;

namespace AcmAdmin.Data
{
    using Properties;
    using ServiceControl.Data;

    [SingleInstance]
    public class AcmAdminConfiguration : IServiceControlConfiguration
    {
        private readonly IProductInformation productInformation;
        private readonly IConsoleCommunication consoleConfiguration;

        public AcmAdminConfiguration(IProductInformation productInformation)
        {
            this.productInformation = productInformation;
            this.consoleConfiguration = new AcmConsoleCommunication();
        }

        public IConsoleCommunication ConsoleConfiguration
        {
            get
            {
                return this.consoleConfiguration;
            }
        }

        /// <summary>
        /// Uses the invariant culture and puts one space between name and version, so name "X" and
        /// version "1.2" give "X 1.2".
        /// </summary>
        public string ApplicationTitle => string.Format(CultureInfo.InvariantCulture, "{0} {1}", productInformation.ProductUIFullName, productInformation.ProductVersion);

        public string BackupNote => Resources.BackupNote;

        public string ServiceRunningText => Resources.ToolTip_Running;

        public string ServiceStoppedText => Resources.ToolTip_Stopped;

        public string ServiceStartingText => Resources.ToolTip_Starting;

        public string ServiceStoppingText => Resources.ToolTip_Stopping;

        /// <summary>
        /// Always false, so the developer API is reported as unsupported for this product.
        /// </summary>
        public bool IsSupportingDeveloperApi
        {
            get { return false; }
        }
    }
}
