using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace AcmSetupSystemRequirements.Tests
{
    /// <summary>Runs the program's Main as the installer does: one check per call, the answer is the exit code.</summary>
    public class ProgramTests
    {
        /// <summary>
        /// Starts the program as the installer does (the product information comes from the entry assembly), under
        /// Mono where the tests run on Mono; the exit code as the installer reads it (-1 as 255 on Unix).
        /// </summary>
        private static int RunMain(params string[] args)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AcmSetupSystemRequirements.exe");
            var onMono = Type.GetType("Mono.Runtime") != null;
            var startInfo = new ProcessStartInfo(onMono ? "mono" : exe, (onMono ? "\"" + exe + "\" " : string.Empty) + string.Join(" ", args))
            {
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            using (var process = Process.Start(startInfo))
            {
                LastError = process.StandardError.ReadToEnd();
                process.WaitForExit();
                return onMono ? (sbyte)process.ExitCode : process.ExitCode;
            }
        }

        private static string LastError { get; set; }

        [Fact]
        public void IsConnectedToDomain_OnAMachineOutsideADomain_Answers0()
        {
            // No WMI here: the domain can't be read, which counts as not joined.
            Assert.Equal(0, RunMain("IsConnectedToDomain"));
        }

        [Fact]
        public void UnknownOption_Answers_MinusOne()
        {
            Assert.Equal(-1, RunMain("GraphicDriverDate"));
        }

        [Fact]
        public void NoCheckNamed_EndsWithArgumentException()
        {
            Assert.NotEqual(0, RunMain());
            Assert.Contains("Specified argument is not supported.", LastError);
        }

        [Fact]
        public void BothChecksNamed_OnlyTheDomainCheckRuns()
        {
            // FileSystem alone would fail here (no Program Files folder under Mono); the domain check answers first.
            Assert.Equal(0, RunMain("IsConnectedToDomain", "FileSystem"));
        }
    }
}
