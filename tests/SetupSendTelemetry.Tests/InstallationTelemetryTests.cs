using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Setup.SendTelemetry;
using Setup.SendTelemetry.Log;
using Setup.SendTelemetry.Telemetry;
using Xunit;

namespace SetupSendTelemetry.Tests
{
    public class InstallationTelemetryTests
    {
        [Fact]
        public void InstallationEvent_ForAnInteractiveUpgradeInInstallationMode()
        {
            var data = new Setup.CustomActions.Data.TelemetryData(
                new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Utc), new Version(6, 1, 2), new Version(6, 0, 1), "6.1.2 Build 7", "Full", true,
                "en", Path.GetTempPath(), true, true, false, true, "msi.log", false, 1033, 1033, "tester", Guid.NewGuid(), "user-1", false, false,
                true, "VANTA Camera Station Pro", 5, 1033, "Installation", "host1");

            var properties = (IDictionary<TelemetryProperty, string>)typeof(Program)
                .GetMethod("TelemetryDataToDictionary", BindingFlags.NonPublic | BindingFlags.Static)!
                .Invoke(null, new object[] { data, new MsiLogData(), new DateTime(2026, 12, 13, 10, 5, 0, DateTimeKind.Utc) })!;

            Assert.Equal("6.0.1", properties[TelemetryProperty.PreviousVersion]);
            Assert.True(properties.ContainsKey(TelemetryProperty.FreeSpaceInMB));
            Assert.Equal("False", properties[TelemetryProperty.IsSilentInstallation]);
        }
    }
}
