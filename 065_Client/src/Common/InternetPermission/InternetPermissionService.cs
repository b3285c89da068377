/*
 * Reports internet access as permanently allowed. Enabling or disabling throws
 * NotSupportedException, and Subscribe returns this object as a do-nothing disposable, so
 * observers never get a change.
 */
using CA.Core.Net;

namespace Client.Common.InternetPermission
{
    internal class InternetPermissionService : IInternetPermissionService, System.IDisposable
    {
        public bool IsInternetAccessAllowed => true;

        public void EnableInternetAccess() => throw new System.NotSupportedException();

        public void DisableInternetAccess() => throw new System.NotSupportedException();

        public System.IDisposable Subscribe(System.IObserver<InternetAccessAllowedChanges> observer) => this;

        public void Dispose()
        {
        }
    }
}
