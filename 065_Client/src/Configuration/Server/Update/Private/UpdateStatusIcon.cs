namespace Client.Configuration.Server.Update.Private;

/// <summary>
/// Icon states for update status, with None as the default value.
/// </summary>
internal enum UpdateStatusIcon
{
    None, UpToDate, UpdateAvailable, Error,
}
