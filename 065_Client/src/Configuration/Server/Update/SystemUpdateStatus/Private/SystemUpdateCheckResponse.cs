namespace Client.Configuration.Server.Update.SystemUpdateStatus.Private;


/// <summary>
/// The three outcomes a system update check may report.
/// </summary>
internal enum SystemUpdateCheckResponse
{
    NewVersionAvailable, NoNewVersionAvailable, Error,
}
