/*
 * Hosts the WPF application. OnStartup passes the command-line arguments to the ApplicationService
 * property, which must be assigned before startup because its default is only a null-forgiving
 * placeholder. OnExit shuts the service down in two phases.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Application.ApplicationWindow;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace AcsClient;

internal partial class App : Application {

	public App() {
		InitializeComponent();
	}

	public AcsMainWindow? AcsMainWindow => Windows.OfType<AcsMainWindow>().FirstOrDefault();

	public static App? Current => Application.Current as App;

	public bool HasMainWindow => AcsMainWindow is not null;

	internal IApplicationService ApplicationService { get; set; } = null!;

	protected override void OnStartup(StartupEventArgs e) {
		base.OnStartup(e);
		Log.Info("Application service is starting the application");
		ApplicationService.Start(e.Args);
		Log.Info("ControlEvent - Application started");
	}

	private void OnExit(object sender, ExitEventArgs e) {
		ApplicationService.StopOnUIThread();
		// Task.Run starts StopAsync with no UI synchronization context, so its awaits never need
		// the dispatcher that the Wait below blocks. The empty continuation lets Wait return
		// without rethrowing a fault, which CrashOnFaulted reports instead.
		var stopTask = Task.Run(() => ApplicationService.StopAsync());
		_ = stopTask.CrashOnFaulted();
		stopTask.ContinueWith(_ => { }, TaskScheduler.Default).Wait();
	}
}
