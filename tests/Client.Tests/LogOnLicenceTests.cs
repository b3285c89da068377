using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.ApplicationSettings;
using Client.Application.LogOn;
using Client.Application.LogOn.Private;
using Client.Common.Settings;
using Telvonex.ClientCommunication.Servers;
using Telvonex.DependencyInjection;
using Telvonex.Net.Cookie;
using WindowsClientApi.Common.Remoting;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// What the ACS start does after log-on under Mono: a server without a licence is signed off again; both ACS starts'
    /// licence splash gets its own view model, which announces what its load found, and the System page's account section
    /// its own verifier; a log-on by host name on the UI thread ends.
    /// </summary>
    public class LogOnLicenceTests
    {
        private static readonly ServerId Server = new ServerId(new Guid("aaaaaaaa-0000-0000-0000-000000000001"));

        // ---- log-on: the licence check decides whether a signed-on server stays ----

        [Fact]
        public async Task LogOn_ServerWithoutLicence_IsSignedOffAgain_AndReportedAsNoLicenceChosen()
        {
            var calls = new List<string>();
            var connection = Fake<IRemoteServerConnection>.Create((name, args) =>
            {
                calls.Add(name);
                return name == "get_ServerId" ? Server
                    : name == "get_FailedConnectionAttempts" ? new List<(CommunicationType, int)>()
                    : (object)null;
            });
            var connections = Fake<IRemoteServerConnectionService>.Create((name, args) =>
            {
                calls.Add(name);
                return name == nameof(IRemoteServerConnectionService.GetAllRemoteServerConnections) ? new List<IRemoteServerConnection>() : null;
            });
            var caches = Fake<Client.Application.LogOn.Private.ICacheInitializer>.Create((name, args) =>
            {
                calls.Add(name);
                return null;
            });
            var licence = true;
            var service = new LogOnService(Fake<IUserSettingsService>.Create(), connections, data => connection, caches, null, null, null,
                Fake<IServerDefaultValues>.Create(), null, null, null, null, Fake<IOauthErrorPropagator>.Create(),
                Fake<ILicenseChecker>.Create((name, args) => Task.FromResult(licence)));
            var server = new ServerConnectData("127.0.0.1", null, null, Server, default(InventoryId), false, default(ServerAuthenticationMode), false);

            var licensed = await service.LogOnAsync(server, CancellationToken.None);
            var licensedCalls = calls.ToList();
            calls.Clear();
            licence = false;
            var unlicensed = await service.LogOnAsync(server, CancellationToken.None);

            Assert.Equal(LogOnResultCode.Success, licensed.ResultCode);
            Assert.Contains(nameof(IRemoteServerConnectionService.NotifyServerAddedAsync), licensedCalls);
            Assert.DoesNotContain("DisconnectAsync", licensedCalls);
            Assert.Equal(LogOnResultCode.NoLicenseChosen, unlicensed.ResultCode);
            Assert.Equal(Server, unlicensed.ServerId);
            Assert.Contains("DisconnectAsync", calls);
            Assert.Contains(nameof(Client.Application.LogOn.Private.ICacheInitializer.StopAndRemoveCachesAsync), calls);
            Assert.Contains(nameof(IRemoteServerConnectionService.Remove), calls);
            Assert.DoesNotContain(nameof(IRemoteServerConnectionService.NotifyServerAddedAsync), calls);
        }

        // ---- both ACS starts' licence splash: the view model SplashService shows LicenseSplashWindow over ----

        [Theory]
        [InlineData(false, false, false, false)]
        [InlineData(true, true, false, true)]
        public void LicenceSplash_SplashServicesViewModel_AnnouncesTheFlagsItsWindowShows_OnceLoaded(
            bool expiredLicenceOfAServerTheUserManages, bool admin, bool nonAdmin, bool unlicensedNow)
        {
            // Func<ILicenseSplashViewModel> as SplashService's constructor names it; both splashes' view models registered as
            // the scan of "Client" registers them, in Client.dll's type order (Mono can't scan all of it)
            var licences = new List<Client.Common.LicenseHandlingNew.LicenseInformation>();
            if (expiredLicenceOfAServerTheUserManages)
            {
                licences.Add(new Client.Common.LicenseHandlingNew.LicenseInformation(Server, Client.Common.LicenseHandlingNew.LicenseStatus.Unlicensed, null, "org"));
            }

            var permissions = Fake<Client.Configuration.Server.UserPermission.IUserPermissionCache>.Create((name, args) =>
                name == "get_Permissions" ? new WindowsClientApi.Common.UserHandling.PrincipalIdentity.TotalUserPermissionsDto { CanManageSystem = true } : null);
            var builder = new ContainerBuilder();
            builder.Register<Client.Common.LicenseHandlingNew.Private.LicenseSplashViewModel>();
            builder.Register<Client.Common.LicenseHandling.LicenseSplashViewModel>();
            builder.Register<Client.Common.LicenseHandling.Private.LicenseSplashDialogParameters>();
            builder.RegisterProvider(() => Fake<Client.Common.LicenseHandling.ITrialCalculator>.Create());
            builder.RegisterProvider(() => Fake<Client.Common.LicenseHandlingNew.ILicenseInformationService>.Create((name, args) =>
                name == "get_LicenseInformation" ? licences : null));
            builder.RegisterProvider(() => Fake<Client.Common.IProductNames>.Create());
            builder.RegisterProvider(() => Fake<Client.Configuration.Tab.IConfigurationPageService>.Create());
            builder.RegisterProvider(() => Fake<Client.Common.Cache.ICacheService>.Create((name, args) => name == "GetCache" ? permissions : null));
            builder.RegisterProvider(() => Fake<ILocations>.Create());
            var provider = typeof(Client.Common.LicenseHandlingNew.Private.SplashService).GetConstructors().Single().GetParameters()
                .Single(p => p.Name == "licenseSplashViewModelProvider").ParameterType;
            var viewModel = Assert.IsType<Client.Common.LicenseHandlingNew.Private.LicenseSplashViewModel>(((Func<object>)builder.Build().Resolve(provider))());
            // the window's bindings read the flags when ViewService sets its DataContext, before Window.Loaded calls OnLoaded
            var shown = new Dictionary<string, bool>
            {
                [nameof(viewModel.ShowLicenseSplashAdmin)] = viewModel.ShowLicenseSplashAdmin,
                [nameof(viewModel.ShowLicenseSplashNonAdmin)] = viewModel.ShowLicenseSplashNonAdmin,
                [nameof(viewModel.IsUnlicensedNow)] = viewModel.IsUnlicensedNow,
            };
            viewModel.PropertyChanged += (sender, e) => shown[e.PropertyName] = (bool)viewModel.GetType().GetProperty(e.PropertyName).GetValue(viewModel);

            viewModel.OnLoaded();

            Assert.Equal(new[] { admin, nonAdmin, unlicensedNow },
                new[] { shown[nameof(viewModel.ShowLicenseSplashAdmin)], shown[nameof(viewModel.ShowLicenseSplashNonAdmin)], shown[nameof(viewModel.IsUnlicensedNow)] });
        }

        // ---- the default start's configuration workspace -> System page: the verifier its My account section checks with ----

        [Fact]
        public void SystemPagesAccount_IsHandedItsOwnGenerationsVerifier()
        {
            // both account verifiers registered as the scan of "Client" registers them, in Client.dll's type order; the service
            // is the one SystemTab's MyTelvonexAccountViewModel's constructor names
            var builder = new ContainerBuilder();
            builder.Register<Client.Configuration.SystemTab.Private.MyTelvonex.MyTelvonexAccountVerifier>();
            builder.Register<Client.Configuration.Application.MyTelvonex.Private.MyTelvonexAccountVerifier>();
            builder.RegisterProvider(() => Fake<WindowsClientApi.Common.MyTelvonex.IMyTelvonexFacade>.Create());
            builder.RegisterProvider(() => Fake<WindowsClientApi.Common.RemoteAccess.IRemoteAccessFacade>.Create());
            builder.RegisterProvider(() => Fake<Telvonex.Web.IDeviceSignInService>.Create());
            builder.RegisterProvider(() => Fake<IProductInformation>.Create());
            var service = typeof(Client.Configuration.SystemTab.Private.MyTelvonex.MyTelvonexAccountViewModel).GetConstructors().Single()
                .GetParameters().Single(p => p.Name == "myTelvonexAccountVerifier").ParameterType;

            Assert.IsType<Client.Configuration.SystemTab.Private.MyTelvonex.MyTelvonexAccountVerifier>(builder.Build().Resolve(service));
        }

        // ---- log-on by host name (the default server "localhost"), started on the UI thread as the log-on page does ----

        [Fact]
        public async Task LogOn_ByHostNameOnTheUIThread_Completes()
        {
            var connection = Fake<IRemoteServerConnection>.Create((name, args) => name == "get_ServerId" ? Server
                : name == "get_FailedConnectionAttempts" ? new List<(CommunicationType, int)>() : (object)null);
            var connections = Fake<IRemoteServerConnectionService>.Create((name, args) =>
                name == nameof(IRemoteServerConnectionService.GetAllRemoteServerConnections) ? new List<IRemoteServerConnection>() : null);
            // the contact data factory as the client's container scan registers it
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblyOf<IServerContactDataFactory>();
            var service = new LogOnService(Fake<IUserSettingsService>.Create(), connections, data => connection, Fake<Client.Application.LogOn.Private.ICacheInitializer>.Create(),
                null, null, builder.Build().Resolve<IServerContactDataFactory>(), Fake<IServerDefaultValues>.Create(), null, null, null, null,
                Fake<IOauthErrorPropagator>.Create(), Fake<ILicenseChecker>.Create((name, args) => Task.FromResult(true)));
            LogOnResult result = null;

            await SmartSearchTests.OnUIThread(async () => result = await service.LogOnAsync(new ServerConnectData(
                "localhost", null, null, ServerId.Empty, default(InventoryId), false, default(ServerAuthenticationMode), false), CancellationToken.None));

            Assert.Equal(LogOnResultCode.Success, result.ResultCode);
        }
    }
}
