using System.IO;
using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions.Extensions
{
    public static class SessionExtensions
    {
        /// <summary>
        /// Writes the stream of the Binary table row named binaryName into a new file of the temp folder
        /// (name kept) and returns its path.
        /// </summary>
        public static string UnpackBinaryFileFromMsi(this Session session, string binaryName)
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var filePath = Path.Combine(folder, binaryName + ".exe");

            using (var view = session.Database.OpenView($"SELECT `Name`, `Data` FROM `Binary` WHERE `Name` = '{binaryName}'"))
            {
                view.Execute();
                using (var record = view.Fetch())
                {
                    record.GetStream(2, filePath);
                }
            }

            session.Log($"Unpacked '{binaryName}' to '{filePath}'");
            return filePath;
        }
    }
}
