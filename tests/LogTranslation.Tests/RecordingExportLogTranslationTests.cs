using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using LogTranslation;
using Telvonex.DependencyInjection;
using WindowsClientApi.Common.LogHandling.Dtos;
using Xunit;

namespace LogTranslation.Tests
{
    public class RecordingExportLogTranslationTests
    {
        [Fact]
        public void CompletedRecordingExportNamesItsDestinationFirst()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblyOf<ILogTranslator>();
            var logTranslator = builder.Build().Resolve<ILogTranslator>();
            var keys = new Dictionary<LogKey, string> { { LogKey.DestinationPath, @"D:\Exports" } };

            Assert.Equal(@"Recording export completed: D:\Exports, -", logTranslator.ToDescription(keys, DetailedLogType.RecordingExportCompleted));
        }
    }
}
