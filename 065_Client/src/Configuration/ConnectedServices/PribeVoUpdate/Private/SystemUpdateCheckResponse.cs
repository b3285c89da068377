/*
 * Three update check outcomes: a new version, no new version, or an error.
 */
namespace Client.Configuration.ConnectedServices.PribeVoUpdate.Private
{
    public enum SystemUpdateCheckResponse
    {
        NewVersionAvailable,
        NoNewVersionAvailable,
        Error
    }
}
