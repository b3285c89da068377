namespace AcsSystemReport.Product
{
    using SystemReport;

    /// <summary>
    /// Represents a service for obtaining directory paths for the database files that are used by ACS Application Server software.
    /// </summary>
    /// <remarks>
    /// <para>The ACS database files are:</para>
    /// <list type="bullet">
    ///     <item>
    ///         <term>ACS.FDB</term>
    ///         <description>Main database.</description>
    ///     </item>
    ///     <item>
    ///         <term>ACS_LOGS.FDB</term>
    ///         <description>Log database.</description>
    ///     </item>
    ///     <item>
    ///         <term>ACS_RECORDINGS.FDB</term>
    ///         <description>Recording database.</description>
    ///     </item>
    /// </list>
    /// </remarks>
    public class AcsDatabasePathInformation : DatabasePathInformation
    {
        public AcsDatabasePathInformation(CA.Core.ApplicationSettings.ILocations locations)
            : base(locations)
        {
        }

        /// <summary>
        /// Gets the name of the application server directory.
        /// </summary>
        /// <returns>The name of the application server directory.</returns>
        protected string ApplicationServerDirectoryName
        {
            // Folder name only, not a path; a renamed server install folder has to be changed
            // here.
            get { return "PribeVo Server"; }
        }

        /// <summary>
        /// Gets the database filename for the primary database (ACS.FDB).
        /// </summary>
        /// <returns>The database filename for the primary database (ACS.FDB).</returns>
        protected override string MainDatabaseName
        {
            // File names keep the .FDB extension, and each of the three must stay distinct from
            // the others.
            get { return "ACS.FDB"; }
        }

        /// <summary>
        /// Gets the database filename for the log database (ACS_LOGS.FDB).
        /// </summary>
        /// <returns>The database filename for the log database (ACS_LOGS.FDB).</returns>
        protected override string LogDatabaseName
        {
            // The log database is a separate file from the main one; this name must not be reused
            // for either of the other two databases.
            get { return "ACS_LOGS.FDB"; }
        }

        /// <summary>
        /// Gets the database filename for the recording database (ACS_RECORDINGS.FDB).
        /// </summary>
        /// <returns>The database filename for the recording database (ACS_RECORDINGS.FDB).</returns>
        protected override string RecordingDatabaseName
        {
            get { return "ACS_RECORDINGS.FDB"; }
        }
    }
}
