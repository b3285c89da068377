/*
 * Runs the interactive Entra ID sign-in on the UI thread, parented to the application's main
 * window, and returns the resulting token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using Telvonex.ClientCommunication.Connection.EntraId;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;

namespace Client.Application.LogOn.Private
{
    [SingleInstance]
    internal sealed class EntraIdInteractiveSignIn : IEntraIdInteractiveSignIn
    {
        private readonly IEntraIdAuthenticationService entraIdAuthenticationService;
        private readonly IDispatcherService dispatcherService;

        public EntraIdInteractiveSignIn(IEntraIdAuthenticationService entraIdAuthenticationService, IDispatcherService dispatcherService)
        {
            this.entraIdAuthenticationService = entraIdAuthenticationService;
            this.dispatcherService = dispatcherService;
        }

        public async Task<EntraIdToken> SignInAsync(EntraIdServerConfiguration configuration, bool currentUser, CancellationToken ct)
        {
            Log.Info("Showing interactive Entra ID sign-in (currentUser={0})", currentUser);

            // The outer await waits for the lambda to run on the UI thread and the inner await
            // waits for the token. The handle is read inside the lambda because WPF windows may
            // only be accessed from their owning thread.
            return await await dispatcherService.DispatchOnUIThreadAsync(() =>
                entraIdAuthenticationService.SignInInteractiveAsync(configuration, GetParentWindowHandle(), ct, currentUser));
        }

        private static IntPtr GetParentWindowHandle()
        {
            Window? main = System.Windows.Application.Current?.MainWindow;
            // Returns zero when there is no current application or main window, or while the
            // window has no native handle yet.
            return main == null ? IntPtr.Zero : new WindowInteropHelper(main).Handle;
        }
    }
}
