using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using AcsCore.MediaFileFormat;
using LogTranslation;
using Telvonex.DependencyInjection;
using Telvonex.MediaStreaming;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.LogHandling.Dtos;
using Xunit;

namespace LogTranslation.Tests
{
    /// <summary>
    /// Log entries (type and key values as stored) turned into text, with the key translators of
    /// AcsCore joined as the server's container joins them.
    /// </summary>
    public class LogTranslatorTests
    {
        private readonly ILogTranslator logTranslator;
        private readonly IAlarmTranslator alarmTranslator;
        private readonly IReadOnlyList<ILogKeyTranslator> keyTranslators;

        public LogTranslatorTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblyOf<ILogTranslator>();
            builder.RegisterAllTypesInAssemblyOf<IMediaFileFormatHandler>();
            builder.RegisterAllTypesInAssemblyOf<ITelvonexMediaTypeService>();
            var container = builder.Build();
            logTranslator = container.Resolve<ILogTranslator>();
            alarmTranslator = container.Resolve<IAlarmTranslator>();
            keyTranslators = container.Resolve<IEnumerable<ILogKeyTranslator>>().ToList();
        }

        [Fact]
        public void LogonEntryReadsWithItsKeys()
        {
            var keys = new Dictionary<LogKey, string> { { LogKey.UserName, "alice" }, { LogKey.ComputerName, "PC1" } };

            Assert.Equal("User alice logged on from PC1.", logTranslator.ToDescription(keys, DetailedLogType.LogonSuccsessful));
        }

        [Fact]
        public void MissingKeyReadsAsDash()
        {
            var keys = new Dictionary<LogKey, string> { { LogKey.UserName, "alice" } };

            Assert.Equal("User alice logged on from -.", logTranslator.ToDescription(keys, DetailedLogType.LogonSuccsessful));
        }

        [Fact]
        public void UnregisteredLogTypeReadsUnknown()
        {
            Assert.Equal("Unknown", logTranslator.ToDescription(new Dictionary<LogKey, string>(), (DetailedLogType)987654));
        }

        [Fact]
        public void SearchMatchesTemplateTextButNotPlaceholders()
        {
            Assert.Contains(DetailedLogType.LogonSuccsessful, logTranslator.FindDetailedLogTypes("logged on from"));
            Assert.DoesNotContain(DetailedLogType.LogonSuccsessful, logTranslator.FindDetailedLogTypes("{0}"));
        }

        [Fact]
        public void AlarmTitleAndDescription()
        {
            Assert.Equal("Motion detected on Cam1", alarmTranslator.ToCategory(AlarmType.MotionDetection, null, new Dictionary<LogKey, string> { { LogKey.DeviceName, "Cam1" } }));
            Assert.Equal("Recording disk D: is full.", alarmTranslator.ToDescription(AlarmType.DiskFull, null, new Dictionary<LogKey, string> { { LogKey.DiskPath, "D:" } }));
            Assert.Equal("Unknown", alarmTranslator.ToDescription(AlarmType.LegacyRule, "x", new Dictionary<LogKey, string>()));
        }

        [Fact]
        public void StreamingKeysAreTranslatedByAcsCore()
        {
            var translated = keyTranslators.Select(t => t.TryGetValue(LogKey.MediaStreamingAlarmBufferType, ((int)MajorFormat.Audio).ToString(CultureInfo.InvariantCulture), out var text) ? text : null).Where(t => t != null).ToList();

            Assert.Contains("audio", translated);
        }

        [Fact]
        public void StreamingProfileChangeListsOldAndNewValues()
        {
            var keys = new Dictionary<LogKey, string>
            {
                { LogKey.SourceName, "Cam1" },
                { LogKey.VideoStreamingProfileResolutionFrom, "1280x720" },
                { LogKey.VideoStreamingProfileResolutionTo, "1920x1080" },
                { LogKey.VideoStreamingProfileFpsTo, "30" },
            };

            var text = logTranslator.ToDescription(keys, DetailedLogType.VideoStreamingProfileChangeHigh);

            Assert.Contains("Cam1", text);
            Assert.Contains("Resolution: 1280x720 to 1920x1080", text);
            Assert.Contains("Frame rate: Unknown to 30", text);
        }
    }
}
