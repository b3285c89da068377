using System.IO;
using Server.Common.DatabaseHandling;
using Server.Services.ServerReport.Private;

namespace Server.Services.ServerReport
{
    /// <summary>The ACM server report: the configuration sheet and, when asked, a copy of the main database.</summary>
    public class AcmServerReportService
    {
        private readonly AcmConfigurationSheetService configurationSheetService;
        private readonly IDatabaseConfigurationService databaseConfigurationService;

        public AcmServerReportService(AcmConfigurationSheetService configurationSheetService, IDatabaseConfigurationService databaseConfigurationService)
        {
            this.configurationSheetService = configurationSheetService;
            this.databaseConfigurationService = databaseConfigurationService;
        }

        public string CreateReport(string folder, bool includeDatabase)
        {
            configurationSheetService.Write(folder);
            if (includeDatabase)
            {
                var databasePath = databaseConfigurationService.MainDatabaseFilePath;
                File.Copy(databasePath, Path.Combine(folder, Path.GetFileName(databasePath)), true);
            }

            return folder;
        }
    }
}
