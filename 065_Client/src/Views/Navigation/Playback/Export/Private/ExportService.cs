/*
 * Exports a batch of recordings by splitting them into one client job per server and running each
 * job in two phases. ExportAsync raises ExportJobStarted, builds the jobs and awaits only the
 * start phase, which is where the cancellation token goes. The export phase is then launched
 * without being awaited, so the caller returns once all jobs have started. The jobs are disposed
 * on both paths: after a start failure before the rethrow, and otherwise when the export phase
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Recording.Export;

namespace Client.Views.Navigation.Playback.Export.Private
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
                // All jobs are disposed before the error reaches the caller, because the export
                // phase that would otherwise dispose them never runs.
                CleanUp(jobs);
                throw;
            }

            ExportAsync(jobs).FailOnFaulted();
        }

        private static async Task ExportAsync(IReadOnlyList<IExportClientJob> jobs)
        {
            try
            {
                // Failures here are only logged, since no caller awaits this task; the finally
                // block disposes every job whether or not the export succeeded.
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

        private IReadOnlyList<IExportClientJob> CreateClientJobs(IEnumerable<ExportRecordingViewModel> toExport, string digitalSignature)
        {
            var jobs = new List<IExportClientJob>();

            // Recordings are grouped by their camera's ServerId. For example, three recordings
            // from two servers give two jobs, each initialized with its own server's list and the
            // same signature.
            foreach (var group in toExport.GroupBy(e => e.RecordingModel.Camera.ServerId))
            {
                var job = jobProvider.Invoke();
                job.Initialize(group.Key, group.ToList(), digitalSignature);

                jobs.Add(job);
            }

            return jobs;
        }
    }
}
