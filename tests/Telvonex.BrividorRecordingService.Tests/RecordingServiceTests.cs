using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Telvonex.BRIVIDOR.RecordingEngineAMP;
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
        public void Service_runs_the_job_through_the_engine_and_writes_its_report()
        {
            var job = Path.Combine(folder, "RecordingEngineService.job");
            File.WriteAllLines(job, new[]
            {
                "session=demo", "source=unit", "duration=1",
                "storer=store1|" + Path.Combine(folder, "storage"),
                "streamer=cam1|" + Path.Combine(folder, "input.mjpg") + "|||store1|0",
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
            Assert.Equal("demo", (string)report.Root.Element(tns + "Test").Attribute("id"));
        }
    }
}
