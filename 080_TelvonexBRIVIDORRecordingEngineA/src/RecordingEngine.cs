/*
 * Runs one recording session. StartAsync builds a fresh monitor list (one system monitor, one
 * storage per storer, and one stream recorder per streamer, linked to the storage whose Id
 * matches), starts the initialized ones and waits for all their start tasks; StopAsync stops the
 * running ones, sets the duration and returns the report as XML. A one-permit SemaphoreSlim
 * serializes the public methods and guards the list, the test, the source id and the report
 * counter. GetIsRunningAsync and StopAsync take and release that semaphore themselves, so
 * StartAsync calls them before taking it.
 */
using Telvonex.Brividor.RecordingEngineAmp.Reports;
using Telvonex.Brividor.RecordingEngineAmp.Storage;
using Telvonex.Brividor.RecordingEngineAmp.Streaming;
using Telvonex.Brividor.RecordingEngineAmp.SystemDiagnostics;
using Telvonex.Core.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Telvonex.Brividor.RecordingEngineAmp
{
    public class RecordingEngine : IDisposable
    {
        /// <summary>
        /// Used as an async lock; it is not reentrant, so code holding it must not call another
        /// public method of this class.
        /// </summary>
        readonly System.Threading.SemaphoreSlim syncRoot = new System.Threading.SemaphoreSlim(1, 1);
        string sourceId = "";
        /// <summary>
        /// Incremented by every StartAsync that gets the lock and written as the report number, so
        /// the first report is "1".
        /// </summary>
        long reportCount = 0;
        private List<IMonitor> monitorList = null;
        private bool isDisposed = false;
        private Reports.Test test = null;

        public RecordingEngine()
        {
            monitorList = new List<IMonitor>();
        }
        

        public async Task<bool> StartAsync(string sessionId, IReadOnlyList<Streaming.Streamer> streamers, IReadOnlyList<Storage.Storer> storers, RecordingEngineSettings settings)
        {
            // These setters are static, so they apply to every engine, and they must run before
            // monitors are built because StreamRecorder reads NetworkTimeout in its constructor.
            Reports.Measurable.SampleInterval = settings.SampleInterval;

            StreamRecorder.NetworkTimeout = settings.NetworkTimeout;

            bool lockTaken = false;
            try
            {
                // Only stream recorders count as running; stopping a previous session here
                // produces a report that is discarded.
                var isRunning = await GetIsRunningAsync();
                if (isRunning)
                {
                    await this.StopAsync();
                }

                await syncRoot.WaitAsync();
                // Set only after the wait succeeds, so finally releases the semaphore only when
                // this call actually holds it.
                lockTaken = true;

                this.test = new Reports.Test(sessionId, DateTime.Now);
                ++this.reportCount;

                this.monitorList.Clear();
                GC.Collect();

                // Order matters: the test must exist because each monitor takes its start time,
                // and storages must be in the list before stream recorders look them up with
                // OfType<RecordingStorage>.
                this.monitorList.Add(CreateSystemMonitor());
                this.monitorList.AddRange(CreateRecordingStorage(storers));
                this.monitorList.AddRange(CreateStreamRecorders(streamers, this.monitorList.OfType<RecordingStorage>().ToList()));

                var connectTasks = new List<Task>();
                foreach (var monitor in this.monitorList)
                {
                    // Monitors that failed to initialize stay in the list, so their properties and
                    // errors still reach the report, but they are not started.
                    if (monitor.IsInitialized)
                    {
                        connectTasks.Add(monitor.StartAsync(this.test.StartTime));
                    }
                }

                if (connectTasks.Count > 0)
                {
                    // The continuation runs once every start task has finished, faulted or not,
                    // and awaiting it does not rethrow their faults, so true is returned even when
                    // a stream fails to connect.
                    await Task.Factory.ContinueWhenAll(connectTasks.ToArray(), (completedTasks) =>
                    {
                        Log.Info("Connection phase complete");
                    });
                }
                return true;
            }
            catch (ErrorException e)
            {
                Log.Error($"Error occurred when running Recording Engine: {e}");
                test.ErrorList.Add(new Reports.Error(e.Error.Code, e.Error.Message));
            }
            catch (Exception e)
            {
                Log.Error($"Error occurred when running Recording Engine: {e}");
                test.ErrorList.Add(new Reports.Error(e.Message));
            }
            finally
            {
                if (lockTaken)
                {
                    this.syncRoot.Release();
                }
            }
            return false;
        }

        public async Task<string> StopAsync()
        {
            // Task.WaitAll blocks the calling thread while the semaphore is held until every
            // running monitor has stopped; a faulted stop task surfaces as an AggregateException.
            await syncRoot.WaitAsync();
            try
            {
                var stopTasks = new List<Task>();
                foreach (var monitor in this.monitorList)
                {
                    if (monitor.IsRunning)
                    {
                        stopTasks.Add(monitor.StopAsync());
                    }
                }
                Task.WaitAll(stopTasks.ToArray());
                Log.Info("Recording Engine stopped");

                // Whole seconds since start, e.g. started 10:00:00.0 and stopped 10:02:05.6 gives
                // 125.6, rounded to 126.
                test.Duration = Math.Round((DateTime.Now - this.test.StartTime).TotalSeconds);

                // CreateReport appends one subject per monitor to the current test, so it runs
                // with the lock held and after all monitors have stopped.
                var report = CreateReport();
                return ReportSerializer.CreateXML(report);
            }
            finally
            {
                this.syncRoot.Release();
            }
        }

        public async Task<bool> GetIsRunningAsync()
        {
            await syncRoot.WaitAsync();
            try
            {
                foreach (var streamReceiver in this.monitorList.OfType<StreamRecorder>())
                {
                    if (streamReceiver.IsRunning)
                    {
                        return true;
                    }
                }
            }
            finally
            {
                this.syncRoot.Release();
            }
            return false;
        }

        /// <summary>
        /// Only empties the list; monitors are neither stopped nor disposed.
        /// </summary>
        public async Task CleanUpAsync()
        {
            await syncRoot.WaitAsync();

            this.monitorList.Clear();

            syncRoot.Release();
        }

        public async Task SetSourceIdAsync(string sourceId)
        {
            await this.syncRoot.WaitAsync();
            try
            {
                this.sourceId = sourceId;
            }
            finally
            {
                this.syncRoot.Release();
            }
        }

        /// <summary>
        /// FirstOrDefault gives the first storage with a matching Id, or null when none matches,
        /// and StreamRecorder then records StorageUnavailable.
        /// </summary>
        private static IEnumerable<IMonitor> CreateStreamRecorders(IReadOnlyList<Streamer> streamers, IReadOnlyList<RecordingStorage> recordingStorageList)
        {
            var streamReceivers = new List<IMonitor>();
            foreach (var streamer in streamers)
            {
                var streamReceiver = new StreamRecorder(streamer.Id, streamer.Url, streamer.Username, streamer.Password,
                    recordingStorageList.FirstOrDefault(s => s.Id == streamer.TargetStorerId), streamer.PreBuffer);
                streamReceivers.Add(streamReceiver);
            }
            return streamReceivers;
        }
        /// <summary>
        /// Every storage gets the test start time, so this.test must already be set.
        /// </summary>
        private IEnumerable<IMonitor> CreateRecordingStorage(IReadOnlyList<Storage.Storer> storers)
        {
            var recordingStorageList = new List<IMonitor>();
            foreach (var storer in storers)
            {
                var recordingStorage = new RecordingStorage(storer.Id, storer.Path, storer.Username, this.test.StartTime);
                recordingStorageList.Add(recordingStorage);
            }
            return recordingStorageList;
        }
        private IMonitor CreateSystemMonitor()
        {
            return new SystemMonitor(this.test.StartTime);
        }
        /// <summary>
        /// The subject type comes from the monitor's runtime class; a monitor of any other class is
        /// left out of the report.
        /// </summary>
        private Reports.Report CreateReport()
        {
            foreach (var monitor in this.monitorList)
            {
                if (monitor is SystemMonitor)
                {
                    test.SubjectList.Add(CreateSubjectFromMonitor("System", monitor));
                }
                else if (monitor is RecordingStorage)
                {
                    test.SubjectList.Add(CreateSubjectFromMonitor("Storage", monitor));
                }
                else if(monitor is StreamRecorder)
                {
                    test.SubjectList.Add(CreateSubjectFromMonitor("Stream", monitor));
                }
            }
            // The report carries the test id, the current source id and the counter in invariant
            // culture, with the single test as its only entry.
            var report = new Report(test.Id, sourceId, reportCount.ToString(CultureInfo.InvariantCulture))
            {
                TestList = { test }
            };
            return report;
        }
        private static Subject CreateSubjectFromMonitor(string type, IMonitor monitor)
        {
            var subject = new Subject(type, monitor.Id);
            foreach (var property in monitor.Properties)
            {
                subject.InfoList.Add(new Info(property.Key, property.Value));
            }

            // A monitor with an error contributes that error and no measurables; otherwise its
            // measurables are added. Properties are added in both cases.
            if (monitor.Error != null)
            {
                var error = new Reports.Error(monitor.Error.Code, monitor.Error.Message);
                subject.ErrorList.Add(error);
            }
            else
            {
                subject.MeasurableList.AddRange(monitor.Measurables);
            }
            return subject;
        }
        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Standard dispose pattern; only the semaphore is released, and the monitors are not
        /// disposed here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    this.DisposeManagedResources();
                }

                this.isDisposed = true;
            }
        }

        private void DisposeManagedResources()
        {
            this.syncRoot?.Dispose();
        }
        #endregion
    }
}
