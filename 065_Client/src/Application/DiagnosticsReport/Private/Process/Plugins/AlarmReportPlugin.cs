/*
 * Writes the server's alarms from the last week into a semicolon-separated AlarmReport.csv in the
 * report folder. The alarms are fetched for the report's server and each becomes one line under a
 * four-column header. The whole text is written in a single call once all rows are built.
 */
namespace Client.Application.DiagnosticsReport.Private.Process.Plugins
{
  using System;
  using System.IO;
  using System.Text;
  using System.Threading;
  using System.Threading.Tasks;
  using Telvonex.SystemReport;
  using Telvonex.SystemReport.Utilities;
  using CA.Core.SystemReport.Attributes;
  using WindowsClientApi.Common.AlarmHandling;

  [ClientInformation]
  internal class AlarmReportPlugin : ISystemReportPlugin
  {
    // The report file name to save the result to.
    private const string AlarmReportFileName = "AlarmReport.csv";

    private readonly IAlarmFacade alarmFacade;
    private readonly IFileSystemOperations fileSystemOperations;

    public AlarmReportPlugin(
      IAlarmFacade alarmFacade,
      IFileSystemOperations fileSystemOperations)
    {
      this.alarmFacade = alarmFacade;
      this.fileSystemOperations = fileSystemOperations;
    }

    public async Task AddToReportAsync(ReportParameters reportParameters, CancellationToken ct)
    {
      var alarms = await this.alarmFacade.GetAlarmsDuringLastWeekAsync(reportParameters.ServerId, ct);

      var sb = new StringBuilder();
      sb.AppendLine("Client Time;UTC Time;Alarm Type;Description");

      foreach (var alarm in alarms)
      {
        // Each row gives the timestamp twice: first converted to local time, then as received.
        // string.Join formats both through DateTime.ToString with the current culture.
        var entry = string.Join(";", alarm.Timestamp.ToLocalTime(), alarm.Timestamp, alarm.AlarmType, alarm.Description);
        sb.AppendLine(entry);
      }

      var path = Path.Combine(reportParameters.DestinationFolder, AlarmReportFileName);
      this.fileSystemOperations.TryCreateTextFile(path, sb.ToString());
    }
  }
}
