namespace Client.Recordings.Export.Private
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;

	using Telvonex.Core;
	using Telvonex.Core.DependencyInjection;
	using Telvonex.Core.Logging;

	using Client.Recordings.Data;

	/// <summary>
	/// Export service used to export recordings.
	/// </summary>
	[SingleInstance]
	internal class ExportService : IExportService
	{
		private readonly Func<IExportClientJob> jobProvider;

		public ExportService(Func<IExportClientJob> jobProvider)
		{
			this.jobProvider = jobProvider;
		}

		public event EventHandler ExportJobStarted;

		public async Task ExportAsync(
			IReadOnlyList<ExportRequestModel> toExport, 
			string digitalSignature, 
			string password, 
			CancellationToken ct)
		{
			// Raised before any job is created or started, so listeners hear of the export even
			// when starting it then fails.
			this.ExportJobStarted?.Invoke(this, null);			

			var jobs = this.CreateClientJobs(toExport, digitalSignature, password);

			try
			{
				// Start all jobs (fetches pages) before starting the background detached full export task, so that these can be used for reporting progress.
				await TaskEx2.Parallel(jobs, job => job.StartExportAsync(ct));
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				// We want to return asap - let the full export take care of navigation etc in the background - just clean up if not all jobs started.
				CleanUp(jobs);
				// Jobs have been disposed here, so the caller sees the failure and no background
				// export runs.
				throw;
			}
			
			// Start all jobs in background (ie, detach)
			Task.Run(() => ExportAsync(jobs, ct)).FailOnFaulted();
		}

		/// <summary>
		/// Runs detached; failures are only logged, and the jobs are always disposed when every job
		/// ends, whatever the outcome.
		/// </summary>
		private static async Task ExportAsync(IReadOnlyList<IExportClientJob> jobs, CancellationToken ct)
		{
			try
			{
				await TaskEx2.Parallel(jobs, job => job.ExportAsync(ct));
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
			foreach (IExportClientJob job in jobs)
			{
				job.Dispose();
			}
		}

		/// <summary>
		/// One job per recording server: requests are grouped by the camera's server id, so three
		/// cameras on two servers give two jobs. An empty request list gives no jobs.
		/// </summary>
		private IReadOnlyList<IExportClientJob> CreateClientJobs(
			IEnumerable<ExportRequestModel> toExport, 
			string digitalSignature, 
			string password)
		{			
			var clientJobs = new List<IExportClientJob>();
			
			foreach (var exports in toExport.GroupBy(e => e.Camera.ServerId))
			{
				var job = this.jobProvider();
				job.Initialize(exports.Key, exports.ToList(), digitalSignature, password);

				clientJobs.Add(job);
			}

			return clientJobs;
		}
	}
}
