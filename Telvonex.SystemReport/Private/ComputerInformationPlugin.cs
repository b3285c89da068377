namespace Telvonex.SystemReport.Private
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.SystemReport.Utilities;

    /// <summary>
    /// computer.txt: machine, operating system, runtime, processors, memory of this process, time zone and drives.
    /// </summary>
    [GeneralComputerInformation]
    internal class ComputerInformationPlugin : ISystemReportPlugin
    {
        private const string FileName = "computer.txt";

        private readonly IFileSystemOperations fileSystemOperations;

        public ComputerInformationPlugin(IFileSystemOperations fileSystemOperations)
        {
            this.fileSystemOperations = fileSystemOperations;
        }

#if !NETCOREAPP
        public Task AddToReportAsync(ReportParameters reportParameters, CancellationToken ct) =>
            AddToReportAsync(reportParameters.DestinationFolder, ct);

#endif
        public Task AddToReportAsync(string destinationFolder, CancellationToken ct)
        {
            var text = new StringBuilder();
            Append(text, "Machine", Environment.MachineName);
            Append(text, "OS", RuntimeInformation.OSDescription);
            Append(text, "OS architecture", RuntimeInformation.OSArchitecture);
            Append(text, "Runtime", RuntimeInformation.FrameworkDescription);
            Append(text, "Processors", Environment.ProcessorCount);
            Append(text, "64-bit OS", Environment.Is64BitOperatingSystem);
            Append(text, "Time zone", TimeZoneInfo.Local.DisplayName);
            Append(text, "Local time", DateTime.Now.ToString("O", CultureInfo.InvariantCulture));
            Append(text, "UTC time", DateTime.UtcNow.ToString("O", CultureInfo.InvariantCulture));
            Append(text, "Culture", CultureInfo.CurrentCulture.Name);

            foreach (var drive in DriveInfo.GetDrives().Where(d => d.IsReady && d.DriveType == DriveType.Fixed))
            {
                Append(text, "Drive " + drive.Name, string.Format(CultureInfo.InvariantCulture, "{0} free of {1} bytes ({2})", drive.AvailableFreeSpace, drive.TotalSize, drive.DriveFormat));
            }

            fileSystemOperations.CreateTextFile(Path.Combine(destinationFolder, FileName), text.ToString());
            return Task.CompletedTask;
        }

        private static void Append(StringBuilder text, string name, object value)
        {
            text.Append(name).Append(": ").Append(Convert.ToString(value, CultureInfo.InvariantCulture)).AppendLine();
        }
    }
}
