namespace Telvonex.SystemReport
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core;

    /// <summary>
    /// Runs the plug-ins marked with one of the filter's attributes and adds what they wrote to the zip file, under
    /// folderName; a second pass into the same file adds its own folder.
    /// </summary>
    public interface ISystemReportService
    {
        /// <exception cref="SystemReportException">A plug-in failed or the zip file could not be written.</exception>
        Task GenerateReportAsync(string filePath, string folderName, IReadOnlyCollection<Type> filter, IResults<int> progress, CancellationToken ct);

        /// <summary>
        /// The client's pass of a server's report: the plug-ins get the server's id in their report parameters.
        /// </summary>
        /// <exception cref="SystemReportException">A plug-in failed or the zip file could not be written.</exception>
        Task GenerateReportAsync(Guid serverId, string filePath, string folderName, IReadOnlyCollection<Type> filter, IResults<int> progress, CancellationToken ct);
    }
}
