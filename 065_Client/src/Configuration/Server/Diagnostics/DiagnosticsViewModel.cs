/*
 * View model for the server Diagnostics configuration page. Each command logs a control event and
 * then opens help, creates a system report, shows the client or server configuration sheet, opens
 * the installation verifier, opens a service status page in the shell, or restarts a server after
 * confirmation. Server-bound actions read ServerSelectionViewModel.SelectedServerId when they run,
 * not when the page is built. The selection control filters servers with the base class's
 * HasAccess, and IsEnabled turns true only once the page has loaded.
 */
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Client.Properties;
using Client.Application.InstallationVerifier.Private;
using System.ServiceModel;

using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;

using CA.Core.ApplicationSettings;

using Client.Application.DiagnosticsReport;
using Client.Application.Help;
using Client.Application.InstallationVerifier;
using Client.Common.OS;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;

using WindowsClientApi.Common.ServerManagement;

namespace Client.Configuration.Server.Diagnostics;

internal class DiagnosticsViewModel : ServerConfigurationItemBase
{
    private readonly IViewService viewService;
    private readonly IServerRestartFacade serverRestartFacade;
    private readonly IProgressService progressService;
    private readonly ICreateSystemReport createSystemReport;
    private readonly IServerDefaultValues serverDefaultValues;
    private readonly IHelpService helpService;
    /// <summary>
    /// A factory rather than a single instance, so every verifier dialog gets a view model for the
    /// server selected at that moment.
    /// </summary>
    private readonly Func<ServerId, IInstallationVerifierDialogViewModel> installationVerifierDialogProvider;

    public DiagnosticsViewModel(
        IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
        IServerRestartFacade serverRestartFacade,
        IProgressService progressService,
        ICreateSystemReport createSystemReport,
        IServerDefaultValues serverDefaultValues,
        IHelpService helpService,
        Func<ServerId, IInstallationVerifierDialogViewModel> installationVerifierDialogProvider,
        IViewService viewService)
        : base(viewService)
    {
        this.viewService = viewService;
        this.serverRestartFacade = serverRestartFacade;
        this.progressService = progressService;
        this.createSystemReport = createSystemReport;
        this.serverDefaultValues = serverDefaultValues;
        this.helpService = helpService;
        this.installationVerifierDialogProvider = installationVerifierDialogProvider;
        ServerSelectionViewModel = serverSelectionControlViewModel;
        // Assigns the base class's HasAccess as the permission check the selection control applies
        // to servers.
        ServerSelectionViewModel.HasPermission = HasAccess;

        CreateSystemReportCommand = new RelayCommandAsync(() => CreateSystemReportAsync());
        OpenTroubleshootingGuideCommand = new RelayCommand(() => OpenTroubleshootingGuide());
        ViewClientConfigurationSheetCommand = new RelayCommandAsync(ViewClientConfigurationSheetAsync);
        ViewServerConfigurationSheetCommand = new RelayCommandAsync(ViewServerConfigurationSheetAsync);
        InstallationVerifierCommand = new RelayCommand(() => OpenInstallationVerifier());
        StatusOfTelvonexServicesCommand = new RelayCommand(() => ViewStatusOfTelvonexServices());
        RestartServerCommand = new RelayCommandAsync(RestartServerAsync);
    }

    /// <summary>
    /// Key passed to the help system when help is requested for this page.
    /// </summary>
    public override string HelpTopic => "diagnostics";

    public override string AutomationId => "server_diagnostics";

    public override string TelemetryName => UserInteractionTelemetryResources.ServerDiagnostics;
    public override string Title => Resources.ServerDiagnostics;
    public override string ToolTip => Resources.Configuration_ServerDiagnostics_ToolTip;

    public override ConfigureItemId NavigationId => ConfigureItemId.ServerDiagnostics;

    public IConfigServerSelectionControlViewModel ServerSelectionViewModel
    {
        get => Get<IConfigServerSelectionControlViewModel>();
        private set => Set(value);
    }

    public bool IsEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public ICommand OpenTroubleshootingGuideCommand { get; }
    public ICommand CreateSystemReportCommand { get; }
    public ICommand ViewClientConfigurationSheetCommand { get; }
    public ICommand ViewServerConfigurationSheetCommand { get; }
    public ICommand InstallationVerifierCommand { get; }
    public ICommand StatusOfTelvonexServicesCommand { get; }
    public ICommand RestartServerCommand { get; }

    public override void OnLoaded()
    {
        base.OnLoaded();
        // Set after base.OnLoaded, so controls bound to IsEnabled stay disabled until loading has
        // run.
        IsEnabled = true;
    }

    /// <summary>
    /// Returns the page's title, tooltip, group and section headings as the values that filtering
    /// matches against, so a heading added to the view must also be added here to be found.
    /// </summary>
    public override object[] GetFilterableObjects() =>
        new object[]
        {
            Title,
            ToolTip,
            Group,
            Resources.DiagnosticsView_SystemReportTitle,
            Resources.DiagnosticsView_OnlineServicesTitle,
            Resources.DiagnosticsView_BrividorTitle
        };

    private void OpenTroubleshootingGuide()
    {
        Log.Info("ControlEvent - Open Troubleshooting Guide clicked");
        helpService.ShowHelpTopic("troubleshooting");
    }

    /// <summary>
    /// Static because it uses no instance state. The main window is passed as owner, together with
    /// the error message and title that ShellProcess uses if starting the page fails.
    /// </summary>
    private static void ViewStatusOfTelvonexServices()
    {
        Log.Info("ControlEvent - Goto status of Telvonex services clicked");
        ShellProcess.Start("https://status.telvonex.com/", System.Windows.Application.Current.MainWindow,
            Resources.SystemReport_GetConfigurationSheet_Error_Message,
            Resources.SystemReport_GetConfigurationSheet_Error_Title);
    }

    /// <summary>
    /// The server's default report prefix is passed to the report service along with this view
    /// model.
    /// </summary>
    private Task CreateSystemReportAsync()
    {
        Log.Info("ControlEvent - System Report clicked");
        return createSystemReport.GetAndSaveSystemReportAsync(this, serverDefaultValues.DefaultReportPrefix);
    }

    private Task ViewServerConfigurationSheetAsync()
    {
        Log.Info("ControlEvent - Server Configuration Sheet clicked");
        // Uses the server currently selected in the selection control; the client sheet below
        // takes no server.
        return createSystemReport.GetAndDisplayServerConfigurationSheetAsync(System.Windows.Application.Current.MainWindow,
            "AcsServerConfigurationSheet", ServerSelectionViewModel.SelectedServerId);
    }

    private Task ViewClientConfigurationSheetAsync()
    {
        Log.Info("ControlEvent - Client Configuration Sheet clicked");
        return createSystemReport.GetAndDisplayClientConfigurationSheetAsync(System.Windows.Application.Current.MainWindow,
            "AcsClientConfigurationSheet");
    }

    private void OpenInstallationVerifier()
    {
        Log.Info("ControlEvent - Launching Installation Verifier Dialog");
        // Shows the dialog modally with this view model as owner, built by the factory for the
        // selected server.
        viewService.ShowDialog<InstallationVerifierDialog>(this, installationVerifierDialogProvider(ServerSelectionViewModel.SelectedServerId));
    }

    private async Task RestartServerAsync()
    {
        Log.Info("ControlEvent - Restart Server clicked");
        // Any answer other than Yes, including closing the box, returns without restarting.
        var result = viewService.ShowMessageBoxWithTelemetry(this, Resources.DiagnosticsViewModel_RestartServerPrompt,
            Title, MessageBoxButton.YesNo, MessageBoxImage.Warning,
            UserInteractionTelemetryResources.RestartingServer);
        if (result != MessageBoxResult.Yes)
        {
            return;
        }

        // The progress service runs the lambda while it shows progress and supplies the
        // cancellation token, which is passed on to the restart call.
        await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
        {
            model.Title = Title;
            model.Message = Resources.DiagnosticsViewModel_RestartingServer;
            // Registers the failure message for a CommunicationException raised by the restart.
            model.AddErrorMessage<CommunicationException>(Resources.DiagnosticsViewModel_FailedRestartingServer);
            // The selected id is read inside the lambda at run time and cast to the DTO type that
            // the facade expects.
            return await serverRestartFacade.RestartServerAsync((ServerIdDto)ServerSelectionViewModel.SelectedServerId, ct);
        }, UserInteractionTelemetryResources.RestartingServer);
    }
}
