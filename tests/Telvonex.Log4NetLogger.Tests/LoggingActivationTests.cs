using System;
using System.IO;
using Telvonex.Core.Logging;
using Xunit;

namespace Telvonex.Log4NetLogger.Tests
{
    public class LoggingActivationTests
    {
        private static string ReadShared(string path)
        {
            using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }

        [Fact]
        public void Activated_configuration_writes_Log_lines_into_the_given_folder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "log4net-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);

            // No log4net.config in the folder: the built-in configuration is taken.
            var template = Log4NetConfigurationTemplate.GetConfigurationTemplate("log4net.config", folder);
            var configuration = template.Resolve("UnitTest", folder);
            configuration.OverrideThresholdForAppender("DetailedFileAppender", "INFO");
            configuration.Activate();

            Log.Debug("below the threshold");
            Log.Info("Service started on port {0}", 29204);
            Log.Create("Named").Error(new InvalidOperationException("boom"));

            var text = ReadShared(Path.Combine(folder, "UnitTest.log"));
            Assert.Equal(Log4NetConfigurationSourceType.EmbeddedResource, configuration.SourceType);
            Assert.Contains("INFO  Telvonex - Service started on port 29204", text);
            Assert.Contains("ERROR Named - boom", text);
            Assert.Contains("System.InvalidOperationException: boom", text);
            Assert.DoesNotContain("below the threshold", text);
        }
    }
}
