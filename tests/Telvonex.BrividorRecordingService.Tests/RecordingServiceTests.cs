using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml.Linq;
using Telvonex.BRIVIDOR.RecordingEngineAMP;
using Telvonex.BRIVIDOR.RecordingEngineAMP.Reports;
using Telvonex.BRIVIDOR.RecordingEngineAMP.Storage;
using Telvonex.BRIVIDOR.RecordingEngineService;
using Xunit;

namespace Telvonex.BrividorRecordingService.Tests
{
    public class RecordingServiceTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "brividor-" + Guid.NewGuid().ToString("N"));

        public RecordingServiceTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("BRIVIDOR_JOB", null);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void Service_runs_the_job_through_the_engine_and_reports_where_its_start_stopped()
        {
            var input = WriteMotionJpeg(JpegFrame(), 100);
            var storage = Path.Combine(folder, "storage");
            var job = Path.Combine(folder, "RecordingEngineService.job");
            File.WriteAllLines(job, new[]
            {
                "session=demo", "source=unit", "duration=1",
                "storer=store1|" + storage,
                "streamer=cam1|" + input + "|||store1|0",
            });
            Environment.SetEnvironmentVariable("BRIVIDOR_JOB", job);

            // Main's steps, without its Kernel32 console handler.
            var engine = new RecordingEngine();
            var service = new RecordingEngineService(2000);
            Assert.True(service.SetEngine(engine));
            Assert.True(service.Start(false));
            for (var i = 0; i < 100 && !service.IsDone(); i++)
            {
                Thread.Sleep(100);
            }
            service.Stop(true);

            Assert.True(service.IsDone());
            var report = XDocument.Load(Path.Combine(folder, "report.xml"));
            XNamespace tns = "http://www.vendor.example/dawn/monitorreport11";
            Assert.Equal("demo", (string)report.Root.Attribute("sessionId"));
            Assert.Equal("unit", (string)report.Root.Attribute("sourceId"));
            Assert.Equal("1", (string)report.Root.Attribute("reportId"));
            var test = report.Root.Element(tns + "Test");
            Assert.Equal("demo", (string)test.Attribute("id"));
            // Mono has no WMI: the storage's disk lookup (StorageMonitor.DiskNames) throws while the engine builds its
            // storage, so Start keeps that error on the test and no storage or stream is made; the report still comes.
            Assert.Equal(new NotImplementedException().Message, (string)test.Element(tns + "Error").Attribute("description"));
            Assert.Equal(new[] { "System" }, test.Elements(tns + "Subject").Select(e => (string)e.Attribute("type")));
            Assert.False(Directory.Exists(storage));
        }

        [Fact]
        public void A_stream_records_its_input_frames_into_the_storage_folder_and_measures_them()
        {
            var frame = JpegFrame();
            var input = WriteMotionJpeg(frame, 100); // 4 s at the parser's 25 frames per second
            var storage = RecordingStorageWithoutDiskCounters(Path.Combine(folder, "storage"));
            Measurable.SampleInterval = 0; // the receive rate keeps one sum a second, as a job's sample_interval=0 sets it
            var recorder = new StreamRecorder("cam1", input, null, null, storage, 0);
            Assert.True(recorder.IsInitialized);

            recorder.StartAsync(DateTime.Now).Wait();
            Thread.Sleep(1000);
            var blocksWhileRecording = BlockFiles();
            Assert.True(recorder.IsRunning);
            recorder.StopAsync().Wait();

            Assert.Null(recorder.Error);
            var measurables = recorder.Measurables.ToDictionary(m => m.Id);
            var frames = measurables["received_frames"].Value;
            Assert.InRange(frames, 2, 99);
            Assert.Equal(0, measurables["missing_frames"].Value);
            Assert.Equal(0, measurables["frame_loss"].Value);
            var perSecond = measurables["receive_rate"].List.Split(',').Select(s => double.Parse(s.Split(':')[1], CultureInfo.InvariantCulture)).ToList();
            var kilobits = frames * frame.Length * 8 / 1000;
            Assert.InRange(perSecond.Sum(), kilobits - 0.051 * perSecond.Count, kilobits + 0.051 * perSecond.Count);
            // The writer leaves one buffer usage sample for each frame it takes (the blocks themselves are gone by now).
            Assert.InRange(measurables["storage_buffer_usage"].List.Split(',').Length, 1, frames);
            // One block file while recording; the block writer deletes its blocks when the stream closes.
            Assert.Single(blocksWhileRecording);
            Assert.Empty(BlockFiles());
        }

        /// <summary>RecordingStorage as the engine makes it, less its StorageMonitor base (a WMI disk lookup Mono lacks).</summary>
        private static RecordingStorage RecordingStorageWithoutDiskCounters(string path)
        {
            var storage = (RecordingStorage)FormatterServices.GetUninitializedObject(typeof(RecordingStorage));
            GC.SuppressFinalize(storage);
            typeof(RecordingStorage).GetField("path", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(storage, path);
            typeof(RecordingStorage).GetMethod("CreateRecordingDirectory", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(storage, null);
            return storage;
        }

        /// <summary>Files of the test folder but its input, job and report (the block files' names carry backslashes without MONO_IOMAP).</summary>
        private string[] BlockFiles() => Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
            .Where(f => !new[] { ".mjpg", ".job", ".xml" }.Contains(Path.GetExtension(f))).ToArray();

        private string WriteMotionJpeg(byte[] frame, int count)
        {
            var input = Path.Combine(folder, "input.mjpg");
            using (var stream = File.Create(input))
            {
                for (var i = 0; i < count; i++)
                {
                    stream.Write(frame, 0, frame.Length);
                }
            }
            return input;
        }

        private static byte[] JpegFrame()
        {
            using (var bitmap = new Bitmap(32, 24))
            using (var buffer = new MemoryStream())
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.SteelBlue);
                }
                bitmap.Save(buffer, ImageFormat.Jpeg);
                return buffer.ToArray();
            }
        }
    }
}
