/*
 * WPF application object that passes the startup arguments to an injected IApplicationService and
 * stops that service again on exit, logging before and after each call.
 */
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using System.Windows;

namespace FensaRia
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        internal App()
        {
            InitializeComponent();
        }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        internal IApplicationService ApplicationService { get; set; }

        /// <summary>
        /// ApplicationService must be assigned before Run raises this event, otherwise the Start
        /// call throws NullReferenceException; Program assigns it just before app.Run.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            Log.Info("Application service is starting the application");

            ApplicationService.Start(e.Args);

            Log.Info("ControlEvent - Application started");
        }

        private void OnExit(object sender, ExitEventArgs e)
        {
            Log.Info("Application service is stopping the application");

            ApplicationService.Stop();

            Log.Info("ControlEvent - Application stopped");
        }
    }
}
