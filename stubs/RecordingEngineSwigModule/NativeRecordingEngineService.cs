// Stands in for the device-side C++ RecordingEngineService of RecordingEngineSwigModule, which hands the
// engine its recording job, runs the session and collects the engine's report. Here the job is a text file
// (BRIVIDOR_JOB, else RecordingEngineService.job in the current folder) of key=value lines:
//   session=<id>            source=<source id>         duration=<seconds, 0 = until stopped>
//   sample_interval=<s>     report=<report file, default report.xml beside the job>
//   storer=<id>|<path>[|<user>|<password>]
//   streamer=<id>|<url>|<user>|<password>|<storer id>|<pre-buffer s>
// The network timeout given to the engine is the service's timeout (ms) in seconds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Telvonex.BRIVIDOR.RecordingEngineService
{
    internal sealed class NativeRecordingEngineService : NativeObject
    {
        private const int FormatXml = 0;
        private readonly int timeout;
        private readonly ManualResetEvent stopRequested = new ManualResetEvent(false);
        private NativeRecordingEngine engine;
        private Thread session;
        private volatile bool done;

        public NativeRecordingEngineService(int timeout)
        {
            this.timeout = timeout;
        }

        public bool SetEngine(NativeRecordingEngine recordingEngine)
        {
            engine = recordingEngine;
            return engine != null && engine.Start != null;
        }

        public bool Start(bool sync)
        {
            if (engine == null || session != null)
            {
                return false;
            }

            var jobPath = Environment.GetEnvironmentVariable("BRIVIDOR_JOB") ?? "RecordingEngineService.job";
            if (!File.Exists(jobPath))
            {
                Console.Error.WriteLine("RecordingEngineService: no job file " + Path.GetFullPath(jobPath));
                done = true;
                return false;
            }

            var job = Job.Read(jobPath, timeout / 1000.0);
            session = new Thread(() => Run(job)) { Name = "RecordingEngineService session" };
            session.Start();
            if (sync)
            {
                session.Join();
            }
            return true;
        }

        public bool Stop(bool sync)
        {
            stopRequested.Set();
            if (sync && session != null)
            {
                session.Join();
            }
            return true;
        }

        public bool IsDone() => done;

        private void Run(Job job)
        {
            var streamers = NativeObject.Wrap(job.Streamers);
            var storers = NativeObject.Wrap(job.Storers);
            var settings = job.Settings.Ptr;
            try
            {
                engine.SetSourceId?.Invoke(job.SourceId);
                if (engine.Start(job.SessionId, streamers, storers, settings))
                {
                    stopRequested.WaitOne(job.Duration > 0 ? TimeSpan.FromSeconds(job.Duration) : Timeout.InfiniteTimeSpan);
                }
                var report = engine.Stop(FormatXml);
                // The engine serialises through a StringWriter, so the report declares utf-16.
                File.WriteAllText(job.ReportPath, report ?? string.Empty, System.Text.Encoding.Unicode);
                Console.WriteLine("RecordingEngineService: report written to " + job.ReportPath);
                engine.CleanUp?.Invoke();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("RecordingEngineService: session failed: " + e.Message);
            }
            finally
            {
                NativeObject.Delete(streamers);
                NativeObject.Delete(storers);
                NativeObject.Delete(settings);
                done = true;
            }
        }

        private sealed class Job
        {
            public string SessionId = "session", SourceId = string.Empty, ReportPath;
            public double Duration;
            public NativeSettings Settings = new NativeSettings { SampleInterval = 1 };
            public List<NativeStreamer> Streamers = new List<NativeStreamer>();
            public List<NativeStorer> Storers = new List<NativeStorer>();

            public static Job Read(string path, double networkTimeout)
            {
                var job = new Job { ReportPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), "report.xml") };
                job.Settings.NetworkTimeout = networkTimeout;
                foreach (var line in File.ReadAllLines(path))
                {
                    var separator = line.IndexOf('=');
                    if (line.TrimStart().StartsWith("#") || separator < 0)
                    {
                        continue;
                    }
                    var key = line.Substring(0, separator).Trim();
                    var value = line.Substring(separator + 1).Trim();
                    var fields = value.Split('|');
                    switch (key)
                    {
                        case "session": job.SessionId = value; break;
                        case "source": job.SourceId = value; break;
                        case "duration": job.Duration = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
                        case "sample_interval": job.Settings.SampleInterval = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
                        case "report": job.ReportPath = value; break;
                        case "storer":
                            job.Storers.Add(new NativeStorer { Id = fields[0], Path = Field(fields, 1), UserName = Field(fields, 2), Password = Field(fields, 3) });
                            break;
                        case "streamer":
                            job.Streamers.Add(new NativeStreamer
                            {
                                Id = fields[0], Url = Field(fields, 1), UserName = Field(fields, 2), Password = Field(fields, 3),
                                TargetStorerId = Field(fields, 4), PreBuffer = int.TryParse(Field(fields, 5), out var preBuffer) ? preBuffer : 0,
                            });
                            break;
                    }
                }
                return job;
            }

            private static string Field(string[] fields, int index) => index < fields.Length ? fields[index] : string.Empty;
        }
    }
}
