using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using WixToolset.Dtf.WindowsInstaller;
using Xunit;
using Record = WixToolset.Dtf.WindowsInstaller.Record;

namespace Setup.CustomActions.Tests
{
    /// <summary>
    /// Plays Windows Installer's part: fills a session with the properties the installer would set, calls the
    /// custom action and reads back its result, properties, table rows and log.
    /// </summary>
    public class CustomActionTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "CustomActionTests-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> log = new List<string>();

        public CustomActionTests()
        {
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private Session NewSession(params (string Name, string Value)[] properties)
        {
            var session = new Session(log: log.Add);
            foreach (var (name, value) in properties)
                session[name] = value;
            return session;
        }

        [Fact]
        public void PopulateLanguageComboBox_FillsTheComboBox_AndSelectsTheProductLanguage()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                var session = NewSession(("ProductLanguage", "1031"));

                Assert.Equal(ActionResult.Success, CustomActionLanguages.PopulateLanguageComboBox(session));

                Assert.Equal("de", session["LANGUAGES"]);
                var rows = session.Database.Tables["ComboBox"];
                Assert.Equal(23, rows.Count);
                Assert.Contains(rows, row => row.GetString(1) == "LANGUAGES" && row.GetString(3) == "zh-Hans");
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SetLanguageCodeNoUi_LanguageWithoutTranslation_FallsBackToEnglish()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                var session = NewSession(("ProductLanguage", "1030"));

                CustomActionLanguages.SetLanguageCodeNoUi(session);

                Assert.Equal("en", session["LANGUAGES"]);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CheckForCabFiles_SetsCabPresent_OnlyForACabBesideTheInstaller()
        {
            var session = NewSession(("SourceDir", root));
            CustomActionCheckForCabFiles.CheckForCabFiles(session);
            Assert.Equal(string.Empty, session["CAB_PRESENT"]);

            File.WriteAllText(Path.Combine(root, "data1.cab"), "cab");
            Assert.Equal(ActionResult.Success, CustomActionCheckForCabFiles.CheckForCabFiles(session));
            Assert.Equal("1", session["CAB_PRESENT"]);
        }

        [Fact]
        public void DisplayUninstallMessage_NoGoesBack_SilentUninstallGoesOn()
        {
            var session = NewSession(("ConfirmUninstall", "Remove the product?"));
            Assert.Equal(ActionResult.Success, CustomActionUninstallMessage.DisplayUninstallMessage(session));

            Record shown = null;
            session.MessageHandler = (type, record) =>
            {
                shown = record;
                return MessageResult.No;
            };
            Assert.Equal(ActionResult.UserExit, CustomActionUninstallMessage.DisplayUninstallMessage(session));
            Assert.Equal("Remove the product?", shown.FormatString);
        }

        [Fact]
        public void DeletePreviousServerFolder_DeletesOnlyThePreviousVersionsFolder()
        {
            var previous = Directory.CreateDirectory(Path.Combine(root, "Core", "Server 5.1"));
            var session = NewSession(("CustomActionData", $"INSTALLFOLDER={root};PREVIOUSVERSION=5.1"));

            Assert.Equal(ActionResult.Success, CustomActionDeleteFolder.DeletePreviousServerFolder(session));
            Assert.False(previous.Exists && Directory.Exists(previous.FullName));
            Assert.Equal(ActionResult.NotExecuted, CustomActionDeleteFolder.DeletePreviousServerFolder(session));
        }

        [Fact]
        public void RunCommandLine_MissingFile_Fails()
        {
            var session = NewSession(("CustomActionData", $"FilePath={Path.Combine(root, "none.exe")};Arguments=/quiet"));

            Assert.Equal(ActionResult.Failure, CustomActionRunCommandLine.RunCommandLine(session));
            Assert.Contains(log, line => line.StartsWith("Cannot run the file because it does not exist", StringComparison.Ordinal));
        }

        [Fact]
        public void RegistryCleanupServer_IsJoinedByTheContainer_AndFailsWhereTheRegistryCantBeRead()
        {
            // Resolves RegistryCleanupServer with AcsConfig's registry paths and CA.Core's telemetry registry;
            // without a Windows registry the backup of the telemetry values fails and nothing is deleted.
            var session = NewSession();

            var result = CustomActionRegistryCleanupServer.RegistryCleanupServer(session);

            Assert.Equal(OperatingSystem.IsWindows() ? ActionResult.Success : ActionResult.Failure, result);
            Assert.Contains(log, line => line.StartsWith("Backing up persistent telemetry registry values for Server", StringComparison.Ordinal));
        }
    }
}
