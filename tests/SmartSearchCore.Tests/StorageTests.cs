using System;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

namespace SmartSearchCore.Tests
{
    // The plug-in's ProgramData folder is fixed (Constants) and SmartSearchCoreTests uses it too, so this
    // collection runs on its own, after the parallel ones.
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class StorageCollection
    {
        public const string Name = "Storage";
    }

    [Collection(StorageCollection.Name)]
    public class StorageTests : IDisposable
    {
        public StorageTests()
        {
            SqliteConnection.ClearAllPools();
            if (Directory.Exists(Constants.PluginProgramDataPath))
            {
                Directory.Delete(Constants.PluginProgramDataPath, true);
            }
            Directory.CreateDirectory(Constants.PluginDataPath);
        }

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            if (Directory.Exists(Constants.PluginProgramDataPath))
            {
                Directory.Delete(Constants.PluginProgramDataPath, true);
            }
        }

        [Fact]
        public void Move_to_the_folder_the_tracks_database_is_already_in_keeps_the_database()
        {
            var tracks = Path.Combine(Constants.PluginDataPath, Constants.PluginTracksDatabaseFileName);
            File.WriteAllText(tracks, "tracks");
            var location = "{\"absolutePath\": \"" + Constants.PluginDataPath.Replace("\\", "\\\\") + "\"}";
            using (var connection = new SqliteConnection("Data Source=" + Constants.PluginDatabaseFilePath))
            {
                connection.Open();
                var create = connection.CreateCommand();
                create.CommandText = "CREATE TABLE fs_settings (key TEXT PRIMARY KEY, value TEXT)";
                create.ExecuteNonQuery();
                var insert = connection.CreateCommand();
                insert.CommandText = "INSERT INTO fs_settings (key, value) VALUES ($key1, $value), ($key2, $value)";
                insert.Parameters.AddWithValue("$key1", Constants.SettingsTrackDbLocationKey);
                insert.Parameters.AddWithValue("$key2", Constants.SettingsNewTrackDbLocationKey);
                insert.Parameters.AddWithValue("$value", location);
                insert.ExecuteNonQuery();
            }
            SqliteConnection.ClearAllPools();

            new Storage(new Logger<Storage>(new LoggingProvider())).Move();

            Assert.Equal("tracks", File.ReadAllText(tracks));
        }
    }
}
