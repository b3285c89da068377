/*
 * Builds one report by running the library's report service twice on the same file path. The first
 * pass uses the "server" label and the server filter; the second uses "client" and the client
 * filter. Each filter is a list of types, including the attribute types carried by the plugin
 * classes. Progress from each pass is halved, and client progress is offset by 50, so pass values
 * of 0 to 100 fill 0 to 50 and then 50 to 100.
 */
namespace SystemReport.Private
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core;
    using Telvonex.SystemReport;

    public class SystemReportService : ISystemReportService
    {
        private readonly Telvonex.SystemReport.ISystemReportService systemReportService;

        public SystemReportService(Telvonex.SystemReport.ISystemReportService systemReportService)
        {
            this.systemReportService = systemReportService;
        }

        public async Task GenerateReportAsync(
            string filePath, bool includeDb, IResults<int> progress, CancellationToken ct)
        {
            // Integer division rounds down: server progress 99 posts 49, and client progress 60
            // posts 50 + 30 = 80.
            await systemReportService.GenerateReportAsync(
                filePath, "server", GetServerFilter(includeDb),
                new Results<int>(serverProgress => progress.Post(serverProgress / 2)), ct);

            await systemReportService.GenerateReportAsync(
                filePath, "client", GetClientFilter(),
                new Results<int>(clientProgress => progress.Post(50 + (clientProgress / 2))), ct);

            await progress.WhenPostedAsync(ct);
        }

        private static IReadOnlyCollection<Type> GetServerFilter(bool includeDb)
        {
            // Adding DatabaseFileAttribute lets classes marked with it, such as DatabasePlugin,
            // take part in the server pass only when the database is requested.
            return includeDb
                ? new[] { typeof(GeneralComputerInformation), typeof(ServerInformationAttribute), typeof(DatabaseFileAttribute) }
                : new[] { typeof(GeneralComputerInformation), typeof(ServerInformationAttribute) };
        }

        private static IReadOnlyCollection<Type> GetClientFilter()
        {
            // GeneralComputerInformation appears in both filters, so it takes part in both passes.
            return new[] { typeof(GeneralComputerInformation), typeof(ClientInformationAttribute) };
        }
    }
}
