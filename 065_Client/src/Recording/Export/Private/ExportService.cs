/*
 * Exports recordings by grouping them per server into one client job each, then running the jobs
 * in two phases. ExportAsync raises ExportJobStarted, creates the jobs, and awaits the start phase
 * for all of them under the caller's cancellation token; a non-fatal failure there disposes every
 * job and rethrows. After a successful start, the export phase runs without being awaited, logs
 * non-fatal failures and disposes the jobs when done.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Recording.Export.Private
{
    [SingleInstance]
    internal class ExportService : IExportService
    {
        private readonly Func<IExportClientJob> jobProvider;

        public ExportService(Func<IExportClientJob> jobProvider)
        {
            this.jobProvider = jobProvider;
        }

        public event EventHandler ExportJobStarted;

        public async Task ExportAsync(IReadOnlyList<ExportRecordingViewModel> toExport, string digitalSignature, CancellationToken ct)
        {
            ExportJobStarted?.Invoke(this, null);

            var jobs = CreateClientJobs(toExport, digitalSignature);

            try
            {
                await TaskEx2.Parallel(jobs, job => job.StartExportAsync(ct));
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                CleanUp(jobs);
                throw;
            }

            // This call is not awaited, so the caller returns once the jobs have started, and the
            // cancellation token does not reach this phase.
            ExportAsync(jobs).FailOnFaulted();
        }

        private static async Task ExportAsync(IReadOnlyList<IExportClientJob> jobs)
        {
            try
            {
                await TaskEx2.Parallel(jobs, job => job.ExportAsync());
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Unable to export recordings {0}", ex);
            }
            finally
            {
                CleanUp(jobs);
            }
        }

        private static void CleanUp(IReadOnlyList<IExportClientJob> jobs)
        {
            foreach (var job in jobs)
            {
                job.Dispose();
            }
        }

        private IReadOnlyList<IExportClientJob> CreateClientJobs(
            IEnumerable<ExportRecordingViewModel> toExport,
            string digitalSignature)
        {
            var jobs = new List<IExportClientJob>();

            // For example, recordings from servers A, A and B produce two jobs, the first
            // initialized with two recordings; an empty list produces no jobs.
            var recFromServers = toExport.GroupBy(e => e.RecordingModel.Camera.ServerId);

            foreach (var rec in recFromServers)
            {
                var job = jobProvider();
                job.Initialize(rec.Key, rec.ToList(), digitalSignature);
                jobs.Add(job);
            }

            return jobs;
        }
    }
}
