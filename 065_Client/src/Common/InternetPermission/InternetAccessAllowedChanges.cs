namespace Client.Common.InternetPermission
{
    /// <summary>
    /// Whether internet access is allowed, as told to the observers of <see cref="IInternetPermissionService"/>.
    /// </summary>
    public class InternetAccessAllowedChanges
    {
        public InternetAccessAllowedChanges(bool isInternetAccessAllowed)
        {
            IsInternetAccessAllowed = isInternetAccessAllowed;
        }

        public bool IsInternetAccessAllowed { get; }
    }
}
