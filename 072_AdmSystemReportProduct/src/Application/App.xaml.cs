namespace AdmSystemReport.Application
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using AcmConfig.ApplicationSettings;
    using AdmSystemReport.Product;
    using CA.Core;
    using CA.Core.ApplicationSettings;
    using CA.Core.Reflection;
    using CA.Core.SystemReport.Attributes;
    using CA.Core.Threading;
    using SystemReport;
    using SystemReport.Private.UI;
    using Telvonex.DependencyInjection;
    using Telvonex.SystemReport;
    using Telvonex.Themes;
    using Telvonex.Themes.ThemeImage;
    using Telvonex.UI;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using Telvonex.UI.ResourceCache;
    using IThemeService = Telvonex.Themes.IThemeService;

    /// <summary>
    /// The device manager's system report program, started as the ACS report program (079) is: container scan,
    /// theme, then the report window of 090.
    /// </summary>
    public partial class App
    {
        private const string ThemesDirectoryFormat = "pack://application:,,,/AdmSystemReport;component/Themes/{0}.xaml";

        private IContainer container;
        private static IThemeService themeService;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var containerBuilder = new ContainerBuilder();
            RegisterAssemblies(containerBuilder);

            this.container = containerBuilder.Build();

            InitTheme(this.container);

            this.container.Resolve<IApplicationService>().Run();
        }

        private static void RegisterAssemblies(ContainerBuilder applicationBuilder)
        {
            applicationBuilder.ExcludedTypes(typeof(IConcurrentObservableCollection<>), typeof(ConcurrentObservableCollection<>), typeof(IStoppablePartialResult<>));
            // The device manager keeps no PostgreSQL cluster and no DatabasePathInformation of its own: the two plug-ins
            // that read them are left out; its database file is the product's DatabaseFilePath.
            applicationBuilder.AddIsExcluded(type => type.HasAttribute<DatabaseInformationAttribute>() || type.HasAttribute<DatabaseClusterInformationAttribute>());

            applicationBuilder.RegisterAllTypesInAssemblyOf<MainWindowViewModel>();
            applicationBuilder.RegisterAllTypesInAssemblyOf<IViewService>();
            applicationBuilder.RegisterAllTypesInAssemblyOf<IThemeImageCache>();
            applicationBuilder.RegisterAllTypesInAssemblyOf<ISystemReportPlugin>();
            applicationBuilder.RegisterAllTypesInAssemblyOf<SoftwareVersion>();
            applicationBuilder.RegisterAllTypesInAssemblyOf<AcmServerDefaultValues>();
            applicationBuilder.RegisterAllTypesInAssemblyOf<AdmProductInformation>();
        }

        private static void InitTheme(IContainer container)
        {
            var serverDefaultValues = container.Resolve<IServerDefaultValues>();
            var imageCacheFactory = container.Resolve<Func<string, IThemeImageCache>>();
            themeService = container.Resolve<Func<IThemeImageCache, IThemeService>>().Invoke(imageCacheFactory.Invoke(serverDefaultValues.DefaultReportPrefix));
            themeService.ThemeChanged += HandleThemeChanged;
            themeService.Init(new List<string> { "Acs.Light" });
            themeService.CurrentTheme = "Acs.Light";
            DialogResourcesExtension.SetTheme(new Uri(string.Format(CultureInfo.InvariantCulture, ThemesDirectoryFormat, "Acs.Light")));

            container.Resolve<IResourceCacheBuilder>().BuildCache();
        }

        private static void HandleThemeChanged(object sender, EventArgs e)
        {
            Current.Resources = new ResourceDictionary { Source = new Uri(string.Format(CultureInfo.InvariantCulture, ThemesDirectoryFormat, themeService.CurrentTheme)) };
        }
    }
}
