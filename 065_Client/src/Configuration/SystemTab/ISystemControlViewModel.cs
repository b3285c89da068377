namespace Client.Configuration.SystemTab {
    using Workspace;

    public interface ISystemControlViewModel : IConfigurationItem {
        /// <summary>
        /// Gets a value indicating whether this instance is loading.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is loading; otherwise, <c>false</c>.
        /// </value>
        bool IsLoading { get; }
    }

    /// <summary>
    /// Values after Ok are implicitly numbered 2 to 5. Inserting a member in the middle shifts
    /// them.
    /// </summary>
    public enum MyTelvonexAccountResult {
        Canceled = 0,
        Ok = 1,
        Failed,
        InvalidCredentials,
        NoContact,
        RemoteAccessEnabled,
    }
}
