using System;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Xunit;

namespace SmartSearchCore.Tests
{
    // One class: the verbs share the plug-in's fixed ProgramData folder (Constants), so they run one after another.
    public class SmartSearchCoreTests : IDisposable
    {
        private readonly string scratch = Path.Combine(Path.GetTempPath(), "smartsearch-" + Guid.NewGuid().ToString("N"));

        public SmartSearchCoreTests()
        {
            Directory.CreateDirectory(scratch);
            Utils.TryDeleteDirectory(Constants.PluginProgramDataPath, new Logger<SmartSearchCoreTests>(new LoggingProvider()));
            Directory.CreateDirectory(Constants.PluginDataPath);
            Directory.CreateDirectory(Constants.PluginLogsPath);
        }

        public void Dispose()
        {
            // Each verb is a process of its own; here pooled connections would outlive the deleted files.
            SqliteConnection.ClearAllPools();
            Environment.SetEnvironmentVariable(Constants.AcsBackupPathEnvVar, null);
            Directory.Delete(scratch, true);
            if (Directory.Exists(Constants.PluginProgramDataPath))
            {
                Directory.Delete(Constants.PluginProgramDataPath, true);
            }
        }

        [Fact]
        public void Backup_verb_copies_the_main_database_into_the_acs_backup_folder()
        {
            CreateMainDatabase(("trackDbLocation", "{\"absolutePath\": \"/data/tracks\"}"));
            Environment.SetEnvironmentVariable(Constants.AcsBackupPathEnvVar, scratch);

            Assert.Equal(ExitCodes.Success, Program.Main(new[] { "backup" }));

            var backup = Assert.Single(Directory.GetFiles(scratch, Constants.PluginDatabaseBackupFileNamePrefix + "*" + Constants.PluginDatabaseFileExtension));
            Assert.Equal("{\"absolutePath\": \"/data/tracks\"}", ReadSetting(backup, "trackDbLocation"));
            Assert.Contains("Backup complete!", File.ReadAllText(Constants.LogPath));
        }

        [Fact]
        public void Backup_without_a_backup_folder_or_without_a_database_fails_with_1()
        {
            Assert.Equal(1, Program.Main(new[] { "backup" }));

            Environment.SetEnvironmentVariable(Constants.AcsBackupPathEnvVar, scratch);
            Assert.Equal(1, Program.Main(new[] { "Backup" }));
            Assert.Empty(Directory.GetFiles(scratch));
        }

        [Fact]
        public void Uninstall_verb_deletes_the_tracks_database_named_in_the_settings_and_the_program_data()
        {
            var tracks = Path.Combine(scratch, Constants.PluginTracksDatabaseFileName);
            File.WriteAllText(tracks, "tracks");
            CreateMainDatabase(("trackDbLocation", "{\"absolutePath\": \"" + scratch.Replace("\\", "\\\\") + "\"}"));

            Assert.Equal(ExitCodes.Success, Program.Main(new[] { "uninstall" }));

            Assert.False(File.Exists(tracks));
            Assert.False(Directory.Exists(Constants.PluginProgramDataPath));
        }

        [Theory]
        [InlineData("status")]
        [InlineData("start")]
        [InlineData("stop")]
        public void Service_verbs_without_the_service_executable_fail_as_a_service_failure(string verb)
        {
            Assert.Equal(ExitCodes.ServiceFailure, Program.Main(new[] { verb }));
        }

        [Theory]
        [InlineData("bogus")]
        [InlineData("")]
        public void A_wrong_or_missing_verb_is_an_unknown_command(string verb)
        {
            Assert.Equal(ExitCodes.UnknownCommand, Program.Main(verb.Length == 0 ? new string[0] : new[] { verb }));
        }

        [Theory]
        [InlineData("{\"absolutePath\": \"C:\\\\Data\\\\Tracks\"}", "C:\\Data\\Tracks")]
        [InlineData("{\"absolutePath\":\"/srv/tracks\",\"x\":1}", "/srv/tracks")]
        [InlineData("{\"absolutePath\": \"\"}", null)]
        [InlineData("{\"path\": \"/srv\"}", null)]
        public void Location_is_the_unescaped_absolute_path_or_null(string json, string expected)
        {
            Assert.Equal(expected, Storage.ParseLocation(json));
        }

        private static void CreateMainDatabase(params (string Key, string Value)[] settings)
        {
            using (var connection = new SqliteConnection("Data Source=" + Constants.PluginDatabaseFilePath))
            {
                connection.Open();
                var create = connection.CreateCommand();
                create.CommandText = "CREATE TABLE fs_settings (key TEXT PRIMARY KEY, value TEXT)";
                create.ExecuteNonQuery();
                foreach (var (key, value) in settings)
                {
                    var insert = connection.CreateCommand();
                    insert.CommandText = "INSERT INTO fs_settings (key, value) VALUES ($key, $value)";
                    insert.Parameters.AddWithValue("$key", key);
                    insert.Parameters.AddWithValue("$value", value);
                    insert.ExecuteNonQuery();
                }
            }
            SqliteConnection.ClearAllPools();
        }

        private static string ReadSetting(string database, string key)
        {
            using (var connection = new SqliteConnection("Data Source=" + database + ";Mode=ReadOnly;Pooling=False"))
            {
                connection.Open();
                var select = connection.CreateCommand();
                select.CommandText = "SELECT value FROM fs_settings WHERE key = $key";
                select.Parameters.AddWithValue("$key", key);
                return (string)select.ExecuteScalar();
            }
        }
    }
}
