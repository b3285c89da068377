/*
 * Status values an update indicator can show; None is the default value of the enum.
 */
namespace Client.Configuration.ConnectedServices.PribeVoUpdate
{
    public enum UpdateStatusIcon
    {
        None,
        UpToDate,
        UpdateAvailable,
        Error
    }
}
