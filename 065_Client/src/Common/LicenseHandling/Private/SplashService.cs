/*
 * Shows the license splash dialog for one server on top of the main window, unless the window is
 * minimized. Show fills a fresh parameter object from the status and server name. It then opens
 * the dialog while holding a non-nagging scope and a background visibility token, and releases
 * both when the dialog returns. While the dialog is open, IsSplashOpen is true and
 * CurrentDisplayedServer holds that server's id; afterwards the id goes back to ServerId.Empty.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.ApplicationWindow;
using Client.Application.TelvonexBackground;

namespace Client.Common.LicenseHandling.Private
{
    [SingleInstance]
    internal class SplashService : ISplashService
    {
        private readonly IMainWindowViewModel acsMainWindowViewModel;
        private readonly Func<ILicenseSplashDialogParameters> parametersProvider;
        private readonly Func<ILicenseSplashDialogParameters, ILicenseSplashViewModel> licenseSplashViewModelProvider;
        private readonly IDispatcherService dispatcherService;
        private readonly ITelvonexBackgroundService telvonexDialogBackgroundService;
        private readonly ILicenseNaggingService licenseNaggingService;
        private readonly IViewService viewService;
        private readonly object syncObject;
        /// <summary>
        /// Read and written only through CurrentDisplayedServer, whose accessors lock syncObject so
        /// other threads see a whole value.
        /// </summary>
        private ServerId currentDisplayingServerId;

        public bool IsSplashOpen { get; private set; }
        
        public ServerId CurrentDisplayedServer
        {
            get
            {
                lock (this.syncObject)
                {
                    return this.currentDisplayingServerId;
                }
            }

            private set
            {
                lock (this.syncObject)
                {
                    this.currentDisplayingServerId = value;
                }
            }
        }

        public SplashService(IMainWindowViewModel acsMainWindowViewModel, IViewService viewService, ITelvonexBackgroundService telvonexDialogBackgroundService, ILicenseNaggingService licenseNaggingService, Func<ILicenseSplashDialogParameters> provider, Func<ILicenseSplashDialogParameters, ILicenseSplashViewModel> licenseSplashViewModelProvider, IDispatcherService dispatcherService)
        {
            this.acsMainWindowViewModel = acsMainWindowViewModel;
            this.parametersProvider = provider;
            this.licenseSplashViewModelProvider = licenseSplashViewModelProvider;
            this.dispatcherService = dispatcherService;
            this.telvonexDialogBackgroundService = telvonexDialogBackgroundService;
            this.licenseNaggingService = licenseNaggingService;
            this.viewService = viewService;
            this.syncObject = new object();
        }

        public void Show(LicenseStatus licenseStatus, string serverName)
        {
            bool minimized = false;
            dispatcherService.BeginDispatchOnUIThread(() => { minimized = acsMainWindowViewModel.Window.WindowState == System.Windows.WindowState.Minimized; });
            if (minimized)
            {
                return;
            }

            CurrentDisplayedServer = licenseStatus.ServerId;
            // A new parameter object is requested on every call, so each dialog gets its own
            // values.
            ILicenseSplashDialogParameters paramaters = parametersProvider();
            paramaters.LicenseStatus = licenseStatus;
            paramaters.ServerId = licenseStatus.ServerId;
            paramaters.ServerName = serverName;

            // Both scopes stay open for exactly as long as ShowDialog runs and are disposed in
            // reverse order when it returns.
            using (licenseNaggingService.CreateNonNaggingScope())
            using (telvonexDialogBackgroundService.CreateBackgroundVisibilityToken())
            {
                IsSplashOpen = true;
                viewService.ShowDialog<LicenseSplashWindow>(acsMainWindowViewModel, licenseSplashViewModelProvider(paramaters));
                IsSplashOpen = false;
            }

            // Reset only after the dialog closes; the minimized early return leaves the previous
            // value untouched.
            CurrentDisplayedServer = ServerId.Empty;
        }
    }
}
