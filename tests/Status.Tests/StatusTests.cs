using System;
using System.Diagnostics;
using System.Reflection;
using Xunit;

namespace Status.Tests
{
    public class StatusTests
    {
        [Fact]
        public void LicensePlateServiceNotRunning_ExitsWithOne()
        {
            // Status ends itself with Environment.Exit, so it runs in a process of its own. This machine has
            // no PribeVoLicensePlateService running (and Mono has no service manager), so the answer is 1.
            var exe = Assembly.Load("Status").Location;
            var isMono = Type.GetType("Mono.Runtime") != null;
            var info = new ProcessStartInfo(isMono ? "mono" : exe, isMono ? "\"" + exe + "\"" : "")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            using (var status = Process.Start(info))
            {
                status.StandardError.ReadToEnd();
                Assert.True(status.WaitForExit(30000));
                Assert.Equal(1, status.ExitCode);
            }
        }
    }
}
