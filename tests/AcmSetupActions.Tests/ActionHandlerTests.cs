using System;
using System.IO;
using Xunit;

namespace AcmSetupActions.Tests
{
    /// <summary>The verbs as the setup calls them (args[0] the verb), answered by ActionHandler's exit code.</summary>
    public class ActionHandlerTests
    {
        private static int Run(params string[] args) => new ActionHandler(args).Run();

        [Fact]
        public void ExitClient_WithNoClientRunning_Answers0()
        {
            Assert.Equal(0, Run("ExitClient"));
        }

        [Fact]
        public void NoVerb_Answers1_UnknownVerb_Answers0()
        {
            Assert.Equal(1, Run());
            Assert.Equal(0, Run("startservice"));
        }

        [Fact]
        public void KillAuxiliaryService_NeedsExactlyOnePath()
        {
            Assert.Equal(1, Run("KillAuxiliaryService"));
            Assert.Equal(1, Run("KillAuxiliaryService", "a.exe", "b.exe"));
            Assert.Equal(0, Run("KillAuxiliaryService", Path.Combine(Path.GetTempPath(), "NotRunning-" + Guid.NewGuid().ToString("N") + ".exe")));
        }

        [Fact]
        public void ServiceVerbs_WithoutServicePath_Answer1()
        {
            Assert.Equal(1, Run("InstallService"));
            Assert.Equal(1, Run("UninstallService"));
        }

        [Fact]
        public void InstallService_WithoutRecoveryFlag_Throws()
        {
            Assert.Throws<IndexOutOfRangeException>(() => Run("InstallService", "AdmService.exe"));
        }

        [Fact]
        public void AutoStart_WithoutSubVerb_Throws_WithWrongArgumentCount_Answers1()
        {
            Assert.Throws<IndexOutOfRangeException>(() => Run("AutoStart"));
            Assert.Equal(1, Run("AutoStart", "Add", "Task"));
            Assert.Equal(1, Run("AutoStart", "Remove"));
        }
    }
}
