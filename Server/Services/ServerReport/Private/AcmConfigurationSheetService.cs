using System.IO;

namespace Server.Services.ServerReport.Private
{
    /// <summary>Writes the configuration sheet into a report folder.</summary>
    public class AcmConfigurationSheetService
    {
        public const string FileName = "ConfigurationSheet.txt";

        private readonly AcmServerConfigurationSheet configurationSheet;

        public AcmConfigurationSheetService(AcmServerConfigurationSheet configurationSheet)
        {
            this.configurationSheet = configurationSheet;
        }

        public string Write(string folder)
        {
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, FileName);
            File.WriteAllText(path, configurationSheet.Create());
            return path;
        }
    }
}
