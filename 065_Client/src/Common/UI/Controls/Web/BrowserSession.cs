namespace Client.Common.UI.Controls.Web
{
    /// <summary>
    /// Identifies which browser data store a <see cref="WebPageControl"/> (or virtual host) uses.
    /// The store holds cookies, localStorage, sessionStorage, IndexedDB and cache.
    ///
    /// <para>Default is <see cref="Shared"/> - the user-data-folder root is used directly, so
    /// existing pages keep their cookies and storage. Diagnostic and auth popups that must start
    /// clean opt into <see cref="Isolated(string, bool)"/>: a named, on-disk profile by default,
    /// or a session-only (in-memory) profile when isEphemeral is set.</para>
    /// </summary>
    public sealed class BrowserSession
    {
        /// <summary>
        /// Parameterless construction equals Shared: no profile name and not ephemeral, so IsShared
        /// is true.
        /// </summary>
        public BrowserSession()
            : this(profileName: null, isEphemeral: false)
        {
        }

        /// <summary>
        /// Private so that every named profile goes through Isolated, which rejects blank names; a
        /// null name is reserved for the shared root.
        /// </summary>
        private BrowserSession(string profileName, bool isEphemeral)
        {
            ProfileName = profileName;
            IsEphemeral = isEphemeral;
        }
    
        /// <summary>
        /// The user-data-folder root. Data is shared with every other page using default settings.
        /// </summary>
        public static BrowserSession Shared { get; } = new BrowserSession(profileName: null, isEphemeral: false);
    
        /// <summary>
        /// Secure Remote Access authentication helpers run in the session-only isolated profile.
        /// </summary>
        public static BrowserSession SecureRemoteAccessAuth { get; } = Isolated("acs-auth-sra", isEphemeral: true);
    
        /// <summary>
        /// Connected Services authentication helpers run in the session-only isolated profile.
        /// </summary>
        public static BrowserSession ConnectedServicesAuth { get; } = Isolated("acs-auth-cs", isEphemeral: true);

        /// <summary>
        /// Creates a dedicated isolated profile.
        /// </summary>
        /// <param name="profileName">User-data subfolder name. Use a stable, distinct name per feature.</param>
        /// <param name="isEphemeral">
        /// True: in-memory profile that never touches the disk and wipes on close (diagnostics);
        /// false: a named on-disk profile that survives sessions.
        /// </param>
        public static BrowserSession Isolated(string profileName, bool isEphemeral)
        {
            // A blank name would make IsShared false while naming no subfolder, so it is refused
            // rather than silently mapped to the root.
            if (string.IsNullOrWhiteSpace(profileName))
            {
                throw new System.ArgumentException("An isolated browser session requires a profile name.", nameof(profileName));
            }
    
            return new BrowserSession(profileName, isEphemeral);
        }
    
        /// <summary>
        /// Null means the shared root folder; any non-null value has passed the blank-name check in
        /// Isolated.
        /// </summary>
        public string? ProfileName { get; }
    
        /// <summary>
        /// True when no <see cref="ProfileName"/> is set and the control shares the root user-data folder.
        /// </summary>
        public bool IsShared => this.ProfileName is null;
    
        /// <summary>
        /// Only meaningful for isolated profiles; Shared and the parameterless constructor always
        /// set it to false.
        /// </summary>
        public bool IsEphemeral { get; }
    }
}
