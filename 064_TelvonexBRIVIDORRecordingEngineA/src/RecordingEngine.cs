/*
 * Runs one recording test at a time. Start builds a fresh set of monitors: one system monitor, one
 * storage monitor per storer and one stream recorder per streamer. It starts the initialized ones
 * in parallel and returns without waiting for them. Stop waits for every running monitor, stamps
 * the test duration and returns an XML report built from each monitor's properties, measurables or
 * error. One lock serialises all public calls, and Stop and the report read the test object that
 * Start creates, so Stop must follow a Start.
 */
using Telvonex.BRIVIDOR.RecordingEngineAMP.Reports;
using Telvonex.BRIVIDOR.RecordingEngineAMP.SystemDiagnostics;
using Telvonex.BRIVIDOR.RecordingEngineAMP.Storage;
using Telvonex.BRIVIDOR.RecordingEngineService;
using Telvonex.Core.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP
{
    public class RecordingEngine : IRecordingEngine
    {
        private List<IMonitor> monitorList;
        private Object syncRoot = new Object();
        private Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.Test test;
        private string sourceId = "";
        private long reportCount = 0;

        public RecordingEngine()
        {
            monitorList = new List<IMonitor>();
        }

        public override bool Start(string session_id, StreamerVector streamers, StorerVector storers, RecordingEngineSettings settings)
        {
            lock (syncRoot)
            {
              
                // Both are static. They are set before the recorders are built because each
                // StreamRecorder reads NetworkTimeout in its constructor.
                Measurable.SampleInterval = settings.sampleInterval;
                StreamRecorder.NetworkTimeout = settings.networkTimeout;
                
                try
                {
                    // Stop previous test if active
                    if (monitorList.Any((m) => m.IsRunning))
                    {
                        // Stop re-enters the lock this thread already holds, which C# lock allows;
                        // the report it returns is discarded.
                        Stop(Format.XML);
                    }

                    // Create the new test
                    test = new Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.Test(session_id, DateTime.Now);
                    // Counts Start calls, including failed ones, and is passed as text into each
                    // Report that Stop builds.
                    reportCount++;

                    // Recreate monitor list
                    monitorList.Clear();
                    System.GC.Collect();
                    monitorList.Add(CreateSystemMonitor());
                    monitorList.AddRange(CreateRecordingStorage(storers));
                    // Storage monitors are added first so OfType<RecordingStorage> can hand them
                    // to the recorders. A streamer whose targetStorerId matches no storer gets
                    // null storage.
                    monitorList.AddRange(CreateStreamRecorders(streamers, monitorList.OfType<RecordingStorage>()));

                    var connectTasks = new List<Task>();
                    foreach (IMonitor monitor in monitorList)
                    {
                        if (monitor.IsInitialized)
                        {
                            // Monitors that failed to set up are not started, but they stay in the
                            // list, so they still appear in the report.
                            connectTasks.Add(monitor.StartAsync(test.StartTime));
                        }
                    }

                    if (connectTasks.Count > 0)
                    {
                        // Only logs once all start tasks finish. Start does not wait for them, so
                        // it returns true before the streams connect, and start failures surface
                        // later as monitor errors.
                        Task.Factory.ContinueWhenAll(connectTasks.ToArray(), (Task[] completedTasks) =>
                        {
                            Log.Info("Connection phase complete");
                        });
                    }

                    return true;
                }
                catch (ErrorException e)
                {
                    // Setup failures are added to the current test's error list, and Start then
                    // returns false.
                    test.ErrorList.Add(new Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.Error(e.Error.Code, e.Error.Message));
                }
                catch (Exception e)
                {
                    test.ErrorList.Add(new Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.Error(e.Message));
                }

                return false;
            }
        }

        /// <summary>
        /// Stops every running monitor in parallel and blocks until all have finished. The format
        /// is checked only after stopping, so an unsupported format still stops everything before
        /// the throw.
        /// </summary>
        public override string Stop(Format result_format)
        {
            lock (syncRoot)
            {
                List<Task> stopTasks = new List<Task>();
                foreach (IMonitor monitor in monitorList)
                {
                    if (monitor.IsRunning)
                    {
                        stopTasks.Add(monitor.StopAsync());
                    }
                }

                // If any stop task faults, WaitAll throws an AggregateException and Stop leaves
                // without a report.
                Task.WaitAll(stopTasks.ToArray());

                Log.Info("Everything stopped");

                // All monitors stopped
                test.Duration = Math.Round((DateTime.Now - test.StartTime).TotalSeconds);

                if (result_format != Format.XML)
                {
                    throw new Exception("Unsupported report format");
                }

                return Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.ReportSerializer.CreateXML(CreateReport());
            }
        }

        /// <summary>
        /// Only stream recorders count, so this returns false even while the system or storage
        /// monitors are still running.
        /// </summary>
        public override bool IsRunning()
        {
            lock (syncRoot)
            {
                foreach (StreamRecorder monitor in monitorList.OfType<StreamRecorder>())
                {
                    if (monitor.IsRunning)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Clears the list without stopping the monitors; any still running can no longer be
        /// reached by Stop or IsRunning.
        /// </summary>
        public override void CleanUp()
        {
            lock (syncRoot)
            {
                monitorList.Clear();
            }
        }

        public override void SetSourceId(String source_id)
        {
            lock (syncRoot)
            {
                sourceId = source_id;
            }
        }

        private IEnumerable<IMonitor> CreateStreamRecorders(StreamerVector streamers, IEnumerable<Telvonex.BRIVIDOR.RecordingEngineAMP.Storage.RecordingStorage> recordingStorageList)
        {
            List<IMonitor> streamRecorderList = new List<IMonitor>();
            foreach (Streamer streamer in streamers)
            {
                // FirstOrDefault yields null when no storage has the streamer's targetStorerId.
                // StreamRecorder then marks itself with StorageUnavailable instead of throwing.
                StreamRecorder streamRecorder = new StreamRecorder(streamer.id, streamer.url, streamer.userName, streamer.password, recordingStorageList.Where((s) => s.Id == streamer.targetStorerId).FirstOrDefault(), streamer.preBuffer);
                streamRecorderList.Add(streamRecorder);
            }

            return streamRecorderList;
        }

        private IEnumerable<IMonitor> CreateRecordingStorage(StorerVector storers)
        {
            List<IMonitor> storageList = new List<IMonitor>();
            foreach (Storer storer in storers)
            {
                // Every storage monitor gets the test's start time, which is the same time later
                // passed to StartAsync.
                RecordingStorage storage=new Storage.RecordingStorage(storer.id, storer.path, storer.userName, storer.password, test.StartTime);
                storageList.Add(storage);
            }
            return storageList;
        }

        private IMonitor CreateSystemMonitor()
        {
            return new SystemMonitor(test.StartTime);
        }

        /// <summary>
        /// Each call appends to test.SubjectList, so a second Stop on the same test lists every
        /// monitor again. Monitors of other types are skipped.
        /// </summary>
        private Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.Report CreateReport()
        {
            foreach (IMonitor monitor in monitorList)
            {
                if (monitor is SystemMonitor)
                {
                    test.SubjectList.Add(CreateSubjectFromMonitor("System", monitor));
                }
                else if (monitor is RecordingStorage)
                {
                    test.SubjectList.Add(CreateSubjectFromMonitor("Storage", monitor));
                }
                else if (monitor is StreamRecorder)
                {
                    test.SubjectList.Add(CreateSubjectFromMonitor("Stream", monitor));
                }
            }

            Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.Report report = new Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.Report(test.Id, sourceId, reportCount.ToString());
            report.TestList.Add(test);

            return report;
        }

        private Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.Subject CreateSubjectFromMonitor(string type, IMonitor monitor)
        {
            Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.Subject subject = new Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.Subject(type, monitor.Id);

            foreach (KeyValuePair<string, string> pair in monitor.Properties)
            {
                subject.InfoList.Add(new Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.Info(pair.Key, pair.Value));
            }

            // A monitor with an error reports only that error and no measurables; otherwise its
            // measurables are attached.
            if (monitor.Error != null)
            {
                Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.Error error = new Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.Error(monitor.Error.Code, monitor.Error.Message);
                subject.ErrorList.Add(error);
            }
            else
            {
                subject.MeasurableList = monitor.Measurables;
            }

            return subject;
        }
    }
}
