namespace Server.Common.AppSettings
{
    /// <summary>The server's stored application settings by key.</summary>
    public interface IAppSettingsRepository
    {
        /// <summary>The stored value, or default(T) when the key is not set.</summary>
        T GetOrDefault<T>(string key);
    }
}
