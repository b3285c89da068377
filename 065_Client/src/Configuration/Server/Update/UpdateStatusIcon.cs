namespace Client.Configuration.Server.Update
{
    /// <summary>
    /// Enum specifying the update status
    /// None = No information about the update status has been fetched
    /// UpToDate = The server is up to date
    /// UpdateAvailable = There is a newer version of the software available
    /// Error = Error during fetch of update status
    /// </summary>
    public enum UpdateStatusIcon
    {
        /// <summary>
        /// None is the default value, so an unset status shows as not yet fetched rather than as an
        /// error or up to date.
        /// </summary>
        None,
        UpToDate,
        UpdateAvailable,
        Error
    }
}
