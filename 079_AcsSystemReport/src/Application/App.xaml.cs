/*
 * Starts the system report application by building a dependency injection container from whole
 * assemblies, setting up the light theme and then running the resolved application service. The
 * container must exist before the theme can be resolved, and the theme is set up before Run. A
 * static theme service lets the static theme-change handler reload application resources.
 */
namespace AcsSystemReport.Application
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using AcsConfig.ApplicationSettings;
    using Telvonex.DependencyInjection;
    using Telvonex.SystemReport;
    using Telvonex.Themes;
    using Telvonex.Themes.ThemeImage;
    using Telvonex.UI;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using Telvonex.UI.ResourceCache;
    using CA.Core;
    using CA.Core.ApplicationSettings;
    using CA.Core.Threading;
    using SystemReport;
    using SystemReport.Private.UI;
    using IThemeService = Telvonex.Themes.IThemeService;

    /// <summary>
    /// Interaction logic for App.xaml.
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// The theme name fills the placeholder, so "Acs.Light" becomes the pack URI ending in
        /// Themes/Acs.Light.xaml.
        /// </summary>
        private const string ThemesDirectoryFormat = "pack://application:,,,/AcsSystemReport;component/Themes/{0}.xaml";

        private IContainer container;
        /// <summary>
        /// Static because the static HandleThemeChanged reads CurrentTheme from it.
        /// </summary>
        private static IThemeService themeService;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var containerBuilder = new ContainerBuilder();
            RegisterAssemblies(containerBuilder);

            this.container = containerBuilder.Build();

            // Runs before Run, so the theme and resource cache are set up before the application
            // service starts.
            InitTheme(this.container);

            this.container.Resolve<IApplicationService>().Run();
        }

        private static void RegisterAssemblies(ContainerBuilder applicationBuilder)
        {
            applicationBuilder.ExcludedTypes(typeof(IConcurrentObservableCollection<>), typeof(ConcurrentObservableCollection<>), typeof(IStoppablePartialResult<>));

            applicationBuilder.RegisterAllTypesInAssemblyOf<MainWindowViewModel>();
            applicationBuilder.RegisterAllTypesInAssemblyOf<IViewService>();
            applicationBuilder.RegisterAllTypesInAssemblyOf<IThemeImageCache>();
            applicationBuilder.RegisterAllTypesInAssemblyOf<ISystemReportPlugin>();
            applicationBuilder.RegisterAllTypesInAssemblyOf<SoftwareVersion>();
            applicationBuilder.RegisterAllTypesInAssemblyOf<AcsProductInformation>();
            applicationBuilder.RegisterAllTypesInAssemblyOf<Product.AcsDatabasePathInformation>();
            // The database cluster plug-in dumps through DatabaseManagement (its backup service, with this program's
            // PostgreSqlLocationProvider).
            applicationBuilder.RegisterAllTypesInAssemblyOf<DatabaseManagement.Backup.IDatabaseBackupService>();
        }

        private static void InitTheme(IContainer container)
        {
            var serverDefaultValues = container.Resolve<IServerDefaultValues>();
            var imageCacheFactory = container.Resolve<Func<string, IThemeImageCache>>();
            // The image cache is created for the server's default report prefix and handed to the
            // theme service factory.
            themeService = container.Resolve<Func<IThemeImageCache, IThemeService>>().Invoke(imageCacheFactory.Invoke(serverDefaultValues.DefaultReportPrefix));
            // Subscribed before Init and the CurrentTheme assignment, so any ThemeChanged they
            // raise reaches the handler.
            themeService.ThemeChanged += HandleThemeChanged;
            themeService.Init(new List<string> { "Acs.Light" });
            themeService.CurrentTheme = "Acs.Light";
            DialogResourcesExtension.SetTheme(new Uri("pack://application:,,,/AcsSystemReport;component/Themes/Acs.Light.xaml"));

            // Built last, after the theme and dialog resources have been set.
            container.Resolve<IResourceCacheBuilder>().BuildCache();
        }

        private static void HandleThemeChanged(object sender, EventArgs e)
        {
            // Replaces the whole application resource dictionary rather than merging into it, so
            // resources from a previous theme are dropped.
            Current.Resources = new ResourceDictionary { Source = new Uri(string.Format(CultureInfo.InvariantCulture, ThemesDirectoryFormat, themeService.CurrentTheme)) };
        }
    }
}
