/*
 * Supplies the service-control configuration for this product. It holds a console communication
 * object that it creates itself, a window title made from the product UI name and version joined
 * by a space, and a backup note taken from resources.
 */
using System.Globalization;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.ApplicationSettings;
using ILog = log4net.ILog;

namespace AcsServiceControl.Data
{
    [SingleInstance]
    public class AcsServiceControlConfiguration : ServiceControl.Data.IServiceControlConfiguration
    {
        private readonly IProductInformation productInformation;
        private readonly ServiceControl.Data.IConsoleCommunication consoleConfiguration;
        
        public AcsServiceControlConfiguration(IProductInformation productInformation)
        {
            this.productInformation = productInformation;
            // This is built directly rather than injected, so each configuration instance owns its
            // own one.
            this.consoleConfiguration = new AcsConsoleCommunication();
        }

        public ServiceControl.Data.IConsoleCommunication ConsoleConfiguration => this.consoleConfiguration;
        public string ApplicationTitle => string.Format(CultureInfo.InvariantCulture, "{0} {1}", productInformation.ProductUIFullName, productInformation.ProductVersion);
        public string BackupNote => Properties.Resources.GeneralTab_BackupNote;
    }
}
