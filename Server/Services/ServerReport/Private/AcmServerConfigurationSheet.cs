using System.Globalization;
using System.Text;
using CA.Core.ApplicationSettings;
using Server.Common.DatabaseHandling;

namespace Server.Services.ServerReport.Private
{
    /// <summary>The ACM server's configuration as text, one "name: value" a line, for the server report.</summary>
    public class AcmServerConfigurationSheet
    {
        private readonly IDatabaseConfigurationService databaseConfigurationService;

        public AcmServerConfigurationSheet(IDatabaseConfigurationService databaseConfigurationService)
        {
            this.databaseConfigurationService = databaseConfigurationService;
        }

        public string Create()
        {
            var productInformation = SettingsService.Get<IProductInformation>();
            var adminSettings = SettingsService.Get<IServerAdminSettings>();
            var defaults = SettingsService.Get<IServerDefaultValues>();
            var sheet = new StringBuilder();
            sheet.AppendLine(string.Format(CultureInfo.InvariantCulture, "Product: {0} {1}", productInformation.ProductName, productInformation.ProductVersion));
            sheet.AppendLine("Server name: " + (adminSettings.GetServerFriendlyName() ?? defaults.DefaultFriendlyName));
            sheet.AppendLine("Port: " + (adminSettings.GetPortNumberBase() ?? defaults.DefaultRemotingBasePort).ToString(CultureInfo.InvariantCulture));
            sheet.AppendLine("Main database: " + databaseConfigurationService.MainDatabaseFilePath);
            sheet.AppendLine("Backup folder: " + (adminSettings.GetBackupDirectory() ?? defaults.DefaultDatabaseBackupDir));
            sheet.AppendLine("Backup count: " + (adminSettings.GetBackupCount() ?? defaults.DefaultBackupCount).ToString(CultureInfo.InvariantCulture));
            return sheet.ToString();
        }
    }
}
