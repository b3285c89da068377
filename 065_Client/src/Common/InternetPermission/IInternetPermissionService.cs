namespace Client.Common.InternetPermission
{
    using CA.Core.Net;

    /// <summary>
    /// What callers use of <see cref="InternetPermissionService"/>.
    /// </summary>
    internal interface IInternetPermissionService
    {
        bool IsInternetAccessAllowed { get; }

        void EnableInternetAccess();

        void DisableInternetAccess();

        System.IDisposable Subscribe(System.IObserver<InternetAccessAllowedChanges> observer);

        void Dispose();
    }
}
