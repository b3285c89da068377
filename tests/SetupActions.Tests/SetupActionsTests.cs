using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SetupActions.Tests
{
    /// <summary>
    /// Runs SetupActions as the installer does (product information comes from the entry assembly), one verb per
    /// run, and reads the exit code.
    /// </summary>
    public class SetupActionsTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "SetupActionsTests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        private static int Run(params string[] args)
        {
            var startInfo = new ProcessStartInfo("dotnet") { UseShellExecute = false };
            startInfo.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "SetupActions.dll"));
            foreach (var arg in args)
                startInfo.ArgumentList.Add(arg);
            using var process = Process.Start(startInfo);
            process.WaitForExit();
            return OperatingSystem.IsWindows() ? process.ExitCode : (sbyte)process.ExitCode;
        }

        [Fact]
        public void CleanUpPrevAcs_RemovesTheOldInstallationFolder_KeepsItWhenItIsTheNewOne()
        {
            var old = Directory.CreateDirectory(Path.Combine(root, "old", "Client"));
            var current = Directory.CreateDirectory(Path.Combine(root, "current"));

            Assert.Equal(0, Run("CleanUpPrevAcs", "\"" + current.FullName + "\"", current.FullName));
            Assert.True(Directory.Exists(current.FullName));

            Assert.Equal(0, Run("CleanUpPrevAcs", Path.Combine(root, "old"), current.FullName));
            Assert.False(Directory.Exists(Path.Combine(root, "old")));

            Assert.Equal(1, Run("CleanUpPrevAcs", Path.Combine(root, "old")));
        }

        [Fact]
        public void CleanUpPrevAcs_KeepsTheNewFolder_WhenTheOldPathEndsInASeparator()
        {
            var current = Directory.CreateDirectory(Path.Combine(root, "current"));

            Assert.Equal(0, Run("CleanUpPrevAcs", current.FullName + Path.DirectorySeparatorChar, current.FullName));
            Assert.True(Directory.Exists(current.FullName));
        }

        [Fact]
        public void ValidateWindowsMediaFormat_WithoutWmvcore_AnswersByBitness()
        {
            Assert.Equal(Environment.Is64BitOperatingSystem ? -1 : -2, Run("ValidateWindowsMediaFormat"));
        }

        [Fact]
        public void ValidateSignedAcsInstallerFile_MissingOrUnsignedFile_Answers1()
        {
            Directory.CreateDirectory(root);
            var unsigned = Path.Combine(root, "setup.msi");
            File.WriteAllText(unsigned, "not signed");

            Assert.Equal(1, Run("ValidateSignedAcsInstallerFile", Path.Combine(root, "missing.msi")));
            Assert.Equal(1, Run("ValidateSignedAcsInstallerFile", unsigned));
            Assert.Equal(1, Run("ValidateSignedAcsInstallerFile"));
        }

        [Fact]
        public void VerbRules_NoVerbFails_UnknownVerbPasses_VerbsCheckTheirArguments()
        {
            Assert.Equal(1, Run());
            Assert.Equal(0, Run("startservice"));
            Assert.Equal(1, Run("InstallService"));
            Assert.Equal(1, Run("KillAuxiliaryService"));
            Assert.Equal(1, Run("Upgrade"));
            Assert.Equal(1, Run("ScheduleDbMaintainerTask", "Add", "Task"));
        }

        [Fact]
        public void StartService_WithoutTheService_Answers1()
        {
            Assert.Equal(1, Run("StartService"));
        }
    }
}
