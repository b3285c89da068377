/*
 * Builds an HTML report of the server configuration and saves it to a path. It reads a main SQLite
 * database in read-only mode, the size of the tracks database file and the machine's physical
 * memory. Generate gathers cameras, storage, free text search and triggers in that order,
 * appending one div section per step. It stops at the first failing step with a distinct nonzero
 * code. Static builder methods turn each data set into a heading plus a table of XElements, while
 * the nested row classes each render one tr. Each query opens its own connection through the
 * injected DatabaseService and disposes it before returning.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using System.Management;
using Microsoft.Data.Sqlite;
using SmartSearchCore.Libs.Database;
using SmartSearchCore.Libs.Utils;
using SmartSearchCore.Libs.Logger;

namespace SmartSearchCore.Libs.ServerConfigurationSheet
{
    public class ServerConfigurationSheet :  IServerConfigurationSheet
    {
        private readonly ILogger<ServerConfigurationSheet> logger;
        private readonly DatabaseService databaseService;

        public ServerConfigurationSheet(ILogger<ServerConfigurationSheet> logger, DatabaseService databaseService)
        {
            this.logger = logger;
            this.databaseService = databaseService;
        }

        /// <summary>
        /// Each column header cell is built here and left-aligned through the align attribute.
        /// </summary>
        private static XElement GetTableHeader(string content)
        {
            XElement x = new XElement("th", content);
            x.SetAttributeValue("align", "left");
            return x;
        }

        /// <summary>
        /// Column order must match the td order in Camera.ToHtml, because cells line up by position
        /// only.
        /// </summary>
        private static XElement GetCameraTableHeaders()
        {
            XElement tableRow = new XElement("tr");
            tableRow.Add(GetTableHeader("Camera Name"));
            tableRow.Add(GetTableHeader("Camera ID"));
            tableRow.Add(GetTableHeader("MAC Address"));
            tableRow.Add(GetTableHeader("Enabled"));
            tableRow.Add(GetTableHeader("Background server classification"));
            return tableRow;
        }

        /// <summary>
        /// An empty camera list still yields the heading and a table holding only the header row.
        /// </summary>
        private static XElement GetCameraSection(IEnumerable<Camera> cameras)
        {
            XElement div = new XElement("div");
            XElement header = new XElement("h2", "Cameras");
            XElement table = new XElement("table");
            table.Add(GetCameraTableHeaders());
            foreach (var camera in cameras)
            {
                table.Add(camera.ToHtml());
            }

            div.Add(header, table);
            return div;
        }

        private static XElement GetTriggerTableHeaders()
        {
            XElement tableRow = new XElement("tr");
            tableRow.Add(GetTableHeader("Trigger Name"));
            tableRow.Add(GetTableHeader("Trigger ID"));
            tableRow.Add(GetTableHeader("Free text"));
            return tableRow;
        }

        private static XElement GetLaggingTriggerPeriodTableHeaders()
        {
            XElement tableRow = new XElement("tr");
            tableRow.Add(GetTableHeader("Started at"));
            tableRow.Add(GetTableHeader("Ended at"));
            return tableRow;
        }

        /// <summary>
        /// Uses an h3 heading so the periods read as a subsection, and GetTriggerSection appends it
        /// after the trigger table.
        /// </summary>
        private static XElement GetLaggingTriggerPeriodSubSection(IEnumerable<LaggingTriggerPeriod> laggingTriggerPeriods)
        {
            XElement div = new XElement("div");
            XElement header = new XElement("h3", "Delayed detection periods");
            XElement table = new XElement("table");
            table.Add(GetLaggingTriggerPeriodTableHeaders());
            foreach (var laggingTriggerPeriod in laggingTriggerPeriods)
            {
                table.Add(laggingTriggerPeriod.ToHtml());
            }

            div.Add(header, table);
            return div;
        }

        private static XElement GetTriggerSection(IEnumerable<Trigger> triggers, IEnumerable<LaggingTriggerPeriod> laggingTriggerPeriods)
        {
            XElement div = new XElement("div");
            XElement header = new XElement("h2", "Triggers");
            XElement table = new XElement("table");
            table.Add(GetTriggerTableHeaders());
            foreach (var trigger in triggers)
            {
                table.Add(trigger.ToHtml());
            }

            div.Add(header, table);
            div.Add(GetLaggingTriggerPeriodSubSection(laggingTriggerPeriods));
            return div;
        }

        private static XElement GetStorageSection(string tracksLocation, string size)
        {
            XElement div = new XElement("div");
            XElement header = new XElement("h2", "Storage");
            XElement table = new XElement("table");
            // The storage table holds two label/value rows and, unlike the camera and trigger
            // tables, has no header row.
            XElement databaseLocation = new XElement("tr",
                new XElement("td", "Database location"),
                new XElement("td", tracksLocation ?? "-")
            );
            XElement databaseSize = new XElement("tr",
                new XElement("td", "Database size"),
                new XElement("td", size)
            );
            table.Add(databaseLocation);
            table.Add(databaseSize);

            div.Add(header, table);
            return div;
        }

        /// <summary>
        /// Cell text is as follows. A null enabled value gives '-', and false gives 'No'. True
        /// gives 'Yes (Not recommended)' only when the memory check returned false, and plain 'Yes'
        /// when it returned true or null.
        /// </summary>
        private static XElement GetFreeTextSection(bool? freeTextSearchEnabled, bool? freeTextSearchMeetRequirements)
        {
            XElement div = new XElement("div");
            XElement header = new XElement("h2", "Free text search");
            XElement table = new XElement("table");
            XElement settings = new XElement("tr");
            settings.Add(new XElement("td", "Enabled"));
            if (freeTextSearchEnabled == null)
            {
                settings.Add(new XElement("td", "-"));
            }
            else
            {
                if ((bool)freeTextSearchEnabled)
                {
                    settings.Add(new XElement("td", freeTextSearchMeetRequirements != null && (bool)!freeTextSearchMeetRequirements ? "Yes (Not recommended)" : "Yes"));
                }
                else
                {
                    settings.Add(new XElement("td", "No"));
                }
            }

            table.Add(settings);

            div.Add(header, table);
            return div;
        }

        /// <summary>
        /// Returns 0 on success, otherwise a code for the failed step: 8 cameras, 9 storage, 11
        /// free text, 12 triggers, 10 save. Nothing is saved unless all four sections are built.
        /// </summary>
        public int Generate(string filePath)
        {
            XDocument htmlDoc = new XDocument();

            XElement div = new XElement("div");

            try
            {
                var cameras = GetCameras();
                div.Add(GetCameraSection(cameras));
            }
            catch (Exception e)
            {
                logger.LogError($"Failed to get cameras: {e}");
                return 8;
            }

            try
            {
                var tracksLocation = GetTracksLocation();
                // The database file name is joined to the tracks directory. A missing file makes
                // FileInfo.Length throw, which lands in this catch and returns 9.
                var dbSize = FormatDbSize(GetDbSize(Path.Combine(tracksLocation, Constants.ComponentTracksDatabaseFileName)));
                div.Add(GetStorageSection(tracksLocation, dbSize));
            }
            catch (Exception e)
            {
                logger.LogError($"Failed to get storage information: {e}");
                return 9;
            }

            try
            {
                // Both helpers catch their own errors and return null, which the section renders
                // as '-' or plain 'Yes'.
                var freeTextSearchEnabled = GetFreeTextSearchEnabled();
                var freeTextSearchMeetRequirements = GetFreeTextSearchMeetRequirements();
                div.Add(GetFreeTextSection(freeTextSearchEnabled, freeTextSearchMeetRequirements));
            }
            catch (Exception e)
            {
                logger.LogError($"Failed to get freeTextSearchEnabled: {e}");
                return 11;
            }

            try
            {
                // Triggers and lagging periods share one try, so a failure in either query returns
                // 12.
                var triggers = GetTriggers();
                var laggingTriggerPeriods = GetLaggingTriggerPeriods();
                div.Add(GetTriggerSection(triggers, laggingTriggerPeriods));
            }
            catch (Exception e)
            {
                logger.LogError($"Failed to get triggers: {e}");
                return 12;
            }

            // The single div becomes the document root, and Save serializes it as XML, so the file
            // holds an XML declaration followed by the div markup.
            htmlDoc.Add(div);

            try
            {
                // Save errors such as an invalid path or a denied write are logged and return 10.
                htmlDoc.Save(filePath);
            }
            catch (Exception e)
            {
                logger.LogError($"Failed to save html: {e}");
                return 10;
            }
            return 0;
        }

        /// <summary>
        /// Each row becomes one Camera. The stored id keeps only the text before the first
        /// underscore, so 'abc_2' shows as 'abc', while an id with no underscore is kept whole.
        /// Errors are logged here and rethrown, so Generate logs them a second time before
        /// returning 8.
        /// </summary>
        private IEnumerable<Camera> GetCameras()
        {
            try
            {
                using var connection = databaseService.Connect(Constants.ComponentMainDatabaseFilePath,
                    SqliteOpenMode.ReadOnly);
                var command = connection.CreateCommand();
                command.CommandText = "SELECT name, id, macAddress, isEnabled, postprocessInBackground FROM fs_cameras";
                logger.LogDebug($"Executing query: {command}");

                var cameras = new List<Camera>();
                using var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    var name = reader.GetString(0);
                    var id = reader.GetString(1).Split('_')[0];
                    var macAddress = reader.GetString(2);
                    var isEnabled = reader.GetBoolean(3);
                    var isPostprocessingInBackground = reader.GetBoolean(4);

                    var camera = new Camera() {Name=name, Id=id, MacAddress=macAddress, IsEnabled=isEnabled, PostprocessingInBackground=isPostprocessingInBackground};
                    cameras.Add(camera);
                }

                return cameras;
            }
            catch (Exception e)
            {
                logger.LogError($"Failed to get cameras: {e}");
                throw;
            }
        }

        /// <summary>
        /// A trigger counts as free text when its filter string contains the substring
        /// freeTextFilter anywhere. The filter is not parsed any further.
        /// </summary>
        private IEnumerable<Trigger> GetTriggers()
        {
            try
            {
                using var connection = databaseService.Connect(Constants.ComponentMainDatabaseFilePath,
                    SqliteOpenMode.ReadOnly);
                var command = connection.CreateCommand();
                command.CommandText = "SELECT name, id, filter FROM fs_triggerFilters";
                logger.LogDebug($"Executing query: {command}");

                var triggers = new List<Trigger>();
                using var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    var name = reader.GetString(0);
                    var id = reader.GetString(1);
                    var filter = reader.GetString(2);

                    var trigger = new Trigger() { Name = name, Id = id, IsFreeText = filter.Contains("freeTextFilter") };
                    triggers.Add(trigger);
                }

                return triggers;
            }
            catch (Exception e)
            {
                logger.LogError($"Failed to get triggers: {e}");
                throw;
            }
        }

        /// <summary>
        /// Timestamps are read as Unix milliseconds, with the newest start first. A NULL end
        /// becomes null and renders as '-'.
        /// </summary>
        private IEnumerable<LaggingTriggerPeriod> GetLaggingTriggerPeriods()
        {
            try
            {
                using var connection = databaseService.Connect(Constants.ComponentMainDatabaseFilePath,
                    SqliteOpenMode.ReadOnly);
                var command = connection.CreateCommand();
                command.CommandText = "SELECT startTimestamp, endTimestamp FROM fs_laggingTriggerPeriods ORDER BY startTimestamp DESC";
                logger.LogDebug($"Executing query: {command}");

                var laggingTriggerPeriods = new List<LaggingTriggerPeriod>();
                using var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    var startTimestamp = reader.GetInt64(0);
                    long? endTimestamp = reader.IsDBNull(1) ? (long?)null : reader.GetInt64(1);
                    // FromUnixTimeMilliseconds(...).DateTime yields the UTC clock time with an
                    // unspecified Kind. The round-trip 'o' format in ToHtml therefore prints it
                    // without an offset or Z suffix.
                    var laggingTriggerPeriod = new LaggingTriggerPeriod()
                    {
                        Start = DateTimeOffset.FromUnixTimeMilliseconds(startTimestamp).DateTime,
                        End = endTimestamp == null ? (DateTime?)null : DateTimeOffset.FromUnixTimeMilliseconds((long)endTimestamp).DateTime,
                    };
                    laggingTriggerPeriods.Add(laggingTriggerPeriod);
                }

                return laggingTriggerPeriods;
            }
            catch (Exception e)
            {
                logger.LogError($"Failed to get lagging trigger periods: {e}");
                throw;
            }
        }
        /// <summary>
        /// Looks up the freeTextSearchEnabled row. SELECT * is read by position, so the first
        /// column must be the key and the second the value. bool.TryParse accepts 'true' or 'False'
        /// in any letter case. Any other text, a missing row or any exception yields null.
        /// </summary>
        private bool? GetFreeTextSearchEnabled()
        {
            bool? freeTextSearchEnabled;
            try
            {
                using var connection = databaseService.Connect(Constants.ComponentMainDatabaseFilePath, SqliteOpenMode.ReadOnly);
                var command = connection.CreateCommand();
                command.CommandText = "SELECT * FROM fs_settings WHERE key = $key";
                command.Parameters.AddWithValue("$key", "freeTextSearchEnabled");
                logger.LogDebug($"Executing query: {command}");
                using var reader = command.ExecuteReader();

                if (reader.Read())
                {
                    var key = reader.GetString(0);
                    var value = reader.GetString(1);
                    logger.LogDebug("Executed query: " + key + "=" + value);
                    if (bool.TryParse(value, out bool enabled))
                    {
                        freeTextSearchEnabled = enabled;
                    }
                    else
                    {
                        freeTextSearchEnabled = null;
                    }
                }
                else
                {
                    freeTextSearchEnabled = null;
                }
            }
            catch (Exception e)
            {
                logger.LogError($"Failed to get freeTextSearchEnabled: {e}");
                freeTextSearchEnabled = null;
            }

            return freeTextSearchEnabled;
        }

        /// <summary>
        /// Sums TotalPhysicalMemory over every Win32_ComputerSystem instance returned by WMI and
        /// requires at least 15 after conversion. Convert.ToUInt64 rounds the double to the nearest
        /// whole number, so 14.6 comes out as 15 and passes, while 14.4 comes out as 14 and fails.
        /// Any WMI or conversion error returns null.
        /// </summary>
        [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Only reached on windows")]
        private bool? GetFreeTextSearchMeetRequirements()
        {
            try
            {
                ulong totalMemory = 0;
                using ManagementObjectSearcher searcher = new("SELECT TotalPhysicalMemory FROM Win32_ComputerSystem");
                using ManagementObjectCollection managementObjectCollection = searcher.Get();
                foreach (ManagementBaseObject managementObject in managementObjectCollection)
                {
                    try
                    {
                        totalMemory += Convert.ToUInt64(managementObject.Properties["TotalPhysicalMemory"].Value);
                    }
                    finally
                    {
                        // Each enumerated object is disposed even when reading its property
                        // throws.
                        managementObject.Dispose();
                    }
                }

                // Divides by 1024^3, so the threshold is in binary gibibytes, unlike the decimal
                // units used by FormatDbSize.
                totalMemory = Convert.ToUInt64(totalMemory / Math.Pow(1024, 3));
                return totalMemory >= 15;
            }
            catch (Exception e)
            {
                logger.LogError($"Failed to get freeTextSearchMeetRequirements: {e}");
                return null;
            }
        }

        /// <summary>
        /// There is no try here, so a query error propagates to Generate, which returns 9. With a
        /// trackDbLocation row, the stored value goes through ParseLocation. Without one, the
        /// default tracks data path is used.
        /// </summary>
        private string GetTracksLocation()
        {
            using var connection = databaseService.Connect(Constants.ComponentMainDatabaseFilePath, SqliteOpenMode.ReadOnly);
            var command = connection.CreateCommand();
            command.CommandText = "SELECT * FROM fs_settings WHERE key = $key";
            command.Parameters.AddWithValue("$key", "trackDbLocation");
            logger.LogDebug($"Executing query: {command}");
            using var reader = command.ExecuteReader();

            if (reader.Read())
            {
                var key = reader.GetString(0);
                var value = reader.GetString(1);
                logger.LogDebug("Executed query: " + key + "=" + value);

                return DatabaseUtils.ParseLocation(value);
            }
            
            logger.LogInformation("Using default data path");
            return DatabaseUtils.GetDefaultTracksDataPath(logger);
        }

        /// <summary>
        /// FileInfo.Length throws when the file does not exist, and Generate turns that into code
        /// 9.
        /// </summary>
        private static long GetDbSize(string dbPath)
        {
            return new FileInfo(dbPath).Length;
        }

        /// <summary>
        /// Uses decimal units, two decimals and the invariant culture. The thresholds are strict.
        /// 2,500,000,000 bytes gives '2.50GB', exactly 1,000,000 falls through to '1000.00KB', and
        /// 512 gives '0.51KB'.
        /// </summary>
        private static string FormatDbSize(long dbSize)
        {
            if (dbSize > (long) Math.Pow(10, 9))
            {
                var dbSizeGB = dbSize / Math.Pow(10, 9);
                return dbSizeGB.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + "GB";
            }

            if (dbSize > (long)Math.Pow(10, 6))
            {
                var dbSizeGB = dbSize / Math.Pow(10, 6);
                return dbSizeGB.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + "MB";
            }

            var dbSizeKB = dbSize / Math.Pow(10, 3);
            return dbSizeKB.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + "KB";
        }

        /// <summary>
        /// Row model for one camera. ToHtml prints the two flags as Yes or No, in the same column
        /// order as GetCameraTableHeaders.
        /// </summary>
        private class Camera
        {
            public string? Name { get; set; }
            public string? Id { get; set; }
            public string? MacAddress { get; set; }
            public bool IsEnabled { get; set; }
            public bool PostprocessingInBackground { get; set; }

            public XElement ToHtml()
            {
                XElement tableRow = new XElement("tr");
                tableRow.Add(new XElement("td", Name));
                tableRow.Add(new XElement("td", Id));
                tableRow.Add(new XElement("td", MacAddress));
                tableRow.Add(new XElement("td", IsEnabled ? "Yes" : "No"));
                tableRow.Add(new XElement("td", PostprocessingInBackground ? "Yes" : "No"));

                return tableRow;
            }
        }

        /// <summary>
        /// IsFreeText is derived in GetTriggers from the filter text rather than read from a
        /// column.
        /// </summary>
        private class Trigger
        {
            public string? Name { get; set; }
            public string? Id { get; set; }
            public bool IsFreeText { get; set; }

            public XElement ToHtml()
            {
                XElement tableRow = new XElement("tr");
                tableRow.Add(new XElement("td", Name));
                tableRow.Add(new XElement("td", Id));
                tableRow.Add(new XElement("td", IsFreeText ? "Yes" : "No"));

                return tableRow;
            }
        }

        /// <summary>
        /// Start always has a value. End is null when the stored end timestamp was NULL.
        /// </summary>
        private class LaggingTriggerPeriod
        {
            public DateTime Start { get; set; }
            public DateTime? End { get; set; }

            public XElement ToHtml()
            {
                XElement tableRow = new XElement("tr");
                tableRow.Add(new XElement("td", Start.ToString("o")));
                // A null End shows '-' in the Ended at column.
                tableRow.Add(new XElement("td", End?.ToString("o") ?? "-"));

                return tableRow;
            }
        }
    }
}
