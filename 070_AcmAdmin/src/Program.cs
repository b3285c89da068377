/*
 * Starts the administration application in a fixed order. It fills the settings service,
 * initializes registry access and logging, builds the dependency container, and then runs the WPF
 * App. Settings must be registered first because the log location and the registry accessors are
 * read from SettingsService afterwards. With a debugger attached, the App runs directly. Otherwise
 * a single-instance wrapper runs it from its startup event, which first checks that the Windows
 * service is installed. The container, wrapper and theme service live in static fields shared by
 * Main and the handlers.
 */
#region Imported Namespaces

using System;
using System.Diagnostics;
using System.Globalization;
using System.ServiceProcess;
using System.Windows;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;
using Telvonex.UI.ResourceCache;
using Telvonex.UI.UIDispatcher;
using AcmConfig.ApplicationSettings;
using AcmConfig.RegistryAccess;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.Diagnostics;
using CA.Core.Environments;
using CA.Core.Localization;
using CA.Core.RegistryAccess;
using CA.Core.ServerProcess;
using Telvonex.Log4NetLogger;
using Admin.Process;
using ServiceControl.Process;
using AcmAdmin.Data;
using Telvonex.Net;
using CA.Core.Threading;
using System.Collections.Generic;

#endregion

namespace AcmAdmin
{
    internal static class Program
    {
        /// <summary>
        /// Looks the service up by product name on every read, giving null when it is not
        /// installed, which HandleStartup checks.
        /// </summary>
        private static ServiceController ServerService => ServiceHelper.GetService(SettingsService.Get<IProductInformation>().ProductName);
        private static IThemeService themeService;
        private static SingleInstanceApplication instance;
        private static IContainer container;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // Must run first, since the ILocations lookup below and the later registry accessor
            // casts depend on what it registers.
            RegisterSettings();
            RegistryHelper.Initialize(false);

            var logPathProvider = SettingsService.Get<ILocations>();
            // The log4net template from the product data path is resolved to the current version's
            // server debug log folder before the logger is activated.
            var log4NetLogger = Log4NetConfigurationTemplate.GetConfigurationTemplate(@"log4net.config", TelvonexEnvironment.ProductDataPath)
                                                            .Resolve(logPathProvider.ServerDebugLogFolderPathCurrentVersion);
            log4NetLogger.Activate();

            Log.Info("Service Control Starting");
            ExceptionHandler.ActivateExceptionListeners();
            container = InitializeDependencyInjection();

            container.Resolve<IDispatcherService>().Initialize();
            container.Resolve<ILocalizationService>().InitializeLanguageSettings();
            // Both resource assemblies get the UI culture after the language settings are
            // initialized, so localized strings load in that language.
            ServiceControl.Properties.Resources.Culture = Cultures.UICulture;
            AcmAdmin.Properties.Resources.Culture = Cultures.UICulture;

            container.Resolve<IApplicationWindowBehaviour>().AllowSetForegroundWindow();
            container.Resolve<IApplicationShutdownService>().Start();

            // The debugger path skips the single-instance wrapper and the installed-service check,
            // so the UI opens even without the service.
            if (Debugger.IsAttached)
            {
                var app = container.Resolve<App>();
                InitTheme(container);
                app.Run();
            }
            else
            {
                instance = container.Resolve<SingleInstanceApplication>();
                instance.Startup += HandleStartup;
                // HandleStartup, subscribed just above, is what resolves and runs the App inside
                // this call.
                instance.Run(new string[0]);
            }
        }

        private static IContainer InitializeDependencyInjection()
        {
            Log.Info("Initializing AutoFac.");

            var builder = new ContainerBuilder();
            // These generic types are left out of the assembly scan below.
            builder.ExcludedTypes(typeof(IStoppablePartialResult<>),
                                    typeof(Telvonex.UI.Mvvm.ConcurrentObservableCollection.IConcurrentObservableCollection<>),
                                    typeof(Telvonex.UI.Mvvm.ConcurrentObservableCollection.ConcurrentObservableCollection<>));

            // Registers every type from these assemblies, and the explicit registrations that
            // follow set lifetimes or supply instances for specific types.
            builder.RegisterAllTypesInAssemblies("Telvonex.UI", "Telvonex.Themes", "CA.Core", "ServiceControl", "AdmAdmin", "AdmConfig", "DatabaseMaintenance");

            builder.RegisterAsSingleInstance<AcmAdminConfiguration>();
            builder.Register<AcmServerStatusEventConfig>();
            // The tools tab's system report command asks 087's theme service, which takes the theme selector.
            builder.RegisterAsSingleInstance<Telvonex.UI.Components.ThemeSelectorService>();

            // The provider returns this one captured instance, tied to the global admin shutdown
            // event name, so the service started in Main is the same object everywhere.
            var applicationShutdownService = new ApplicationShutdownService(AcmIpcInfo.GlobalAdminShutdownEventName);
            builder.RegisterProvider<IApplicationShutdownService>(() => applicationShutdownService);

            // This is a separate AcmProductInformation from the one put into SettingsService, and
            // the container hands this one to AcmAdminConfiguration.
            var productInformation = new AcmProductInformation(TelvonexProductType.Acm);
            builder.RegisterAsSingleInstance<IProductInformation>(productInformation);

            // Register AdminLanguageRegistryAccessor as singleton
            builder.RegisterAsSingleInstance<AdminLanguageRegistryAccessor>();

            return builder.Build();
        }

        /// <summary>
        /// Used only on the non-debug path, and relies on Main having already set container and
        /// instance.
        /// </summary>
        private static void HandleStartup(object sender, Microsoft.VisualBasic.ApplicationServices.StartupEventArgs e)
        {
            if (ServerService == null)
            {
                Log.Error("ADM service isn't installed");
                // Regex.Unescape turns escape sequences stored in the resource text into real
                // characters before showing it. After the error the application exits and the App
                // is never run.
                System.Windows.Forms.MessageBox.Show(System.Text.RegularExpressions.Regex.Unescape(Properties.Resources.Status_NotInstalled),
                                                     AcmAdmin.Properties.Resources.ApplicationTitle,
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
                System.Windows.Forms.Application.Exit();
                return;
            }

            var app = container.Resolve<App>();
            // The wrapper is given the App before it runs.
            instance.App = app;
            InitTheme(container);
            app.Run();
        }

        /// <summary>
        /// Runs after the App is resolved because HandleThemeChanged writes to Application.Current.
        /// The handler is attached before CurrentTheme is set, so a change event from that
        /// assignment loads the theme resources. The resource cache is built last, after all theme
        /// sources are set.
        /// </summary>
        private static void InitTheme(IContainer container)
        {
            var imageCacheFactory = container.Resolve<Func<string, IThemeImageCache>>();
            themeService = container.Resolve<Func<IThemeImageCache, IThemeService>>()
                                    .Invoke(imageCacheFactory.Invoke("AdmAdmin"));
            themeService.ThemeChanged += HandleThemeChanged;
            themeService.Init(new List<string> { "Acs.Light" });

            themeService.CurrentTheme = "Acs.Light";
            DialogResourcesExtension.SetTheme(new Uri("pack://application:,,,/Admin;component/Themes/DummyEmptyDialogResources.xaml"));
            Telvonex.UI.Themes.HelpViewerResourcesExtension.SetTheme(new Uri("pack://application:,,,/Telvonex.UI;component/Themes/Acs.Light.xaml"));
            container.Resolve<IResourceCacheBuilder>().BuildCache();
        }

        private static void HandleThemeChanged(object sender, EventArgs e)
        {
            // Replaces the whole application resource dictionary rather than merging into it.
            System.Windows.Application.Current.Resources = new ResourceDictionary { Source = CreateThemeUri(themeService.CurrentTheme) };
        }

        private static Uri CreateThemeUri(string name)
        {
            const string Format = @"pack://application:,,,/AdmAdmin;component/Themes/{0}.xaml";
            return new Uri(string.Format(CultureInfo.InvariantCulture, Format, name));
        }

        private static void RegisterSettings()
        {
            SettingsService.Init();
            var productInformation = new AcmProductInformation(TelvonexProductType.Acm);
            var locations = new AcmLocations(productInformation);

            SettingsService.Register<IProductInformation>(productInformation);
            SettingsService.Register<IClientProxySettings>(new ClientRegistryAccessor());
            SettingsService.Register<ILocations>(locations);
            SettingsService.Register<IDatabaseInformation>(new AcmDatabaseInformation(productInformation));
            // AcmConsoleCommunication casts these two registrations back to ServerRegistryAccessor
            // and AcmServerDefaultValues, so changing their types breaks it.
            SettingsService.Register<IServerAdminSettings>(new ServerRegistryAccessor(false));
            SettingsService.Register<IServerDefaultValues>(new AcmServerDefaultValues(locations));
        }
    }
}
