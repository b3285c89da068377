/*
 * WPF application object: after base startup it passes the command-line arguments to the
 * application service, and on exit it stops that service, logging around both steps.
 */
namespace FensaRia
{
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using Telvonex.Core.Logging;
	using Client.Application.ApplicationWindow;
	using Telvonex.Core.Logging.Private;

	public partial class App
	{
		internal App()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Program.Main sets this before app.Run, because OnStartup calls Start on it.
		/// </summary>
		internal IApplicationService ApplicationService { get; set; }

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);
			Log.Info("Application service is starting the application");
			this.ApplicationService.Start(e.Args);
			Log.Info("ControlEvent - Application started");
		}

		private void OnExit(object sender, ExitEventArgs e)
		{
			Log.Info("Application service is stopping the application");
			this.ApplicationService.Stop();
			Log.Info("ControlEvent - Application stopped");
		}
	}
}
