using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

namespace Telvonex.Brividor.ProcessGuard.Tests
{
    public class ProcessGuardTests
    {
        private static readonly Assembly Guard = Assembly.Load("Telvonex.Brividor.ProcessGuard");

        private static Process StartSleep(int seconds)
        {
            return Process.Start(new ProcessStartInfo("sleep", seconds.ToString()) { UseShellExecute = false });
        }

        // The guard ends itself with Environment.Exit, so its runs that watch go in a process of their own.
        private static Process StartGuard(params int[] ids)
        {
            var isMono = Type.GetType("Mono.Runtime") != null;
            var args = string.Join(" ", Array.ConvertAll(ids, i => i.ToString()));
            var info = new ProcessStartInfo(isMono ? "mono" : Guard.Location, isMono ? "\"" + Guard.Location + "\" " + args : args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            return Process.Start(info);
        }

        private static string RunMainForError(params string[] args)
        {
            var previous = Console.Error;
            var error = new StringWriter();
            Console.SetError(error);
            try
            {
                Guard.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetError(previous);
            }

            return error.ToString().Trim();
        }

        [Fact]
        public void WatchedProcessExits_ListedProcessesAreKilled()
        {
            using (var watched = StartSleep(3))
            using (var toKill = StartSleep(120))
            using (var guard = StartGuard(watched.Id, toKill.Id))
            {
                try
                {
                    Assert.True(guard.WaitForExit(30000));
                    Assert.Equal(0, guard.ExitCode);
                    Assert.True(toKill.WaitForExit(5000));
                    var output = guard.StandardOutput.ReadToEnd();
                    Assert.Contains($"Monitoring process: sleep({watched.Id})", output);
                    Assert.Contains("terminated. Killing registered processes.", output);
                }
                finally
                {
                    if (!toKill.HasExited) toKill.Kill();
                    if (!guard.HasExited) guard.Kill();
                }
            }
        }

        [Fact]
        public void ListedProcessesEndFirst_GuardStopsAndLeavesTheWatchedProcess()
        {
            using (var watched = StartSleep(120))
            using (var toKill = StartSleep(1))
            using (var guard = StartGuard(watched.Id, toKill.Id))
            {
                try
                {
                    Assert.True(guard.WaitForExit(30000));
                    Assert.False(watched.HasExited);
                }
                finally
                {
                    if (!watched.HasExited) watched.Kill();
                    if (!guard.HasExited) guard.Kill();
                }
            }
        }

        [Theory]
        [InlineData(new[] { "1" }, "Two or more arguments expected. Process terminating.")]
        [InlineData(new[] { "x", "1" }, "Failed to parse initial cmd argument: x. Process terminating")]
        public void BadArguments_AreReportedAndNothingIsWatched(string[] args, string expected)
        {
            Assert.Equal(expected, RunMainForError(args));
        }

        [Fact]
        public void BadLaterArgument_AbortsBeforeWatching()
        {
            using (var watched = StartSleep(120))
            {
                try
                {
                    Assert.Equal($"Failed to parse cmd argument  with index 2: y. Process terminating",
                        RunMainForError(watched.Id.ToString(), watched.Id.ToString(), "y"));
                }
                finally
                {
                    watched.Kill();
                }
            }
        }

        [Fact]
        public void UnknownProcessId_IsReportedAndRethrown()
        {
            var e = Assert.Throws<TargetInvocationException>(() => RunMainForError(int.MaxValue.ToString(), "1"));
            Assert.IsType<ArgumentException>(e.InnerException);
        }
    }
}
