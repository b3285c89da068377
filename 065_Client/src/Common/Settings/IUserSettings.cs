namespace Client.Common.Settings
{
    /// <summary>
    /// Settings kept in the user's settings file.
    /// </summary>
    public interface IUserSettings
    {
    }
}
