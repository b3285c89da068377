using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Server.Common.TimeHandling.Private;
using Xunit;

namespace UpgradeChecker.Tests
{
    /// <summary>
    /// The pre-upgrade check: its exit code is the setup's answer (0 allowed, 1 denied, 2 check failed).
    /// </summary>
    public class UpgradeCheckerTests
    {
        private static readonly Type ProgramType = typeof(Build).Assembly.GetType("UpgradeChecker.Program", true);

        [Fact]
        public void WithoutALicenceDatabaseOfAPreviousVersion_TheUpgradeIsAllowed()
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpgradeChecker.exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(Path.GetTempPath(), "upgrade-checker-" + Guid.NewGuid().ToString("N"));
            using (var process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                Assert.True(process.ExitCode == 0, error.Result);
            }
        }

        /// <summary>
        /// The licence key handling is not in the product's tree; its stand-in reads no licence and confirms no
        /// support time, so the check denies rather than lets an upgrade through.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(2)]
        public void LicenceCheck_WithNoLicenceThatCanBeRead_DeniesTheUpgrade(int licenceRows)
        {
            ProgramType.GetField("timeService", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new TimeService());
            var dataSet = new DataSet();
            var licences = dataSet.Tables.Add("License");
            foreach (var column in new[] { "Id", "LicenseKeyEncrypted", "AccessCodeEncrypted", "ServerIdEncrypted", "LicenseTimestampEncrypted" })
            {
                licences.Columns.Add(column);
            }

            for (var row = 0; row < licenceRows; row++)
            {
                licences.Rows.Add(row, "bGljZW5jZQ==", "", "c2VydmVy", "dGltZQ==");
            }

            var settings = dataSet.Tables.Add("Settings");
            foreach (var column in new[] { "Id", "DbKey", "DbValue" })
            {
                settings.Columns.Add(column);
            }

            var permission = ProgramType.GetMethod("CheckIfValidToUpgrade", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { dataSet });

            Assert.Equal("Denied", permission.ToString());
            Assert.Equal(1, (int)permission);
        }
    }
}
