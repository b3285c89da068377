namespace Telvonex.SystemReport
{
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Adds its files to the report folder. A plug-in is chosen by its attribute (the filter given to
    /// ISystemReportService). Older plug-ins take the folder, newer ones the report parameters: a plug-in implements
    /// one of the two, and each form reaches the other.
    /// </summary>
    public interface ISystemReportPlugin
    {
#if NETCOREAPP
        Task AddToReportAsync(ReportParameters reportParameters, CancellationToken ct) =>
            AddToReportAsync(reportParameters.DestinationFolder, ct);

        Task AddToReportAsync(string destinationFolder, CancellationToken ct) =>
            AddToReportAsync(new ReportParameters(destinationFolder), ct);
#else
        // netstandard2.0 (the net48 client) has no default interface members: a plug-in there implements the
        // report parameters form.
        Task AddToReportAsync(ReportParameters reportParameters, CancellationToken ct);
#endif
    }
}
