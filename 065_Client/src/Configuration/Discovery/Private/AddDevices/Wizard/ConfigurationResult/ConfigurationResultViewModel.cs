/*
 * Final wizard page showing which devices failed configuration. When the page is entered it copies
 * the failures from the wizard state into an observable list and sets a flag for whether any
 * exist; it writes nothing back. Back and next navigation are disabled and the cancel button reads
 * Close.
 */
using System.Collections.ObjectModel;
using Telvonex.UI.Mvvm;
using Client.Common.Telemetering;
using Client.Common.UI.Wizard;
using Client.Properties;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.ConfigurationResult;

internal class ConfigurationResultViewModel : WizardPageViewModelBase<WizardState>, IConfigurationResultViewModel
{
    public override WizardCancelButtonText CancelButtonText => WizardCancelButtonText.Close;

    private readonly ICommandManagerService commandManager;

    public ConfigurationResultViewModel(ICommandManagerService commandManager)
    {
        this.commandManager = commandManager;
        FailedConfigurations = [];
    }

    public override string Title => Resources.AddWizardViewModel_TitleConfigurationResult;

    public override string TelemetryName => UserInteractionTelemetryResources.ConfigurationResult;

    public ObservableCollection<ConfigurationFailure> FailedConfigurations { get; }

    public bool HasFailedConfigurations
    {
        get => Get<bool>();
        private set => Set(value);
    }

    public string SuccessText => Resources.AddWizardViewModel_ConfigurationResultSuccess;
    public override bool CanNavigateToPrevious => false;

    public override bool CanNavigateToNext => false;

    public override bool ShowNextButton => false;

    public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
    {
        // Cleared first so entering the page again does not list the same failures twice.
        FailedConfigurations.Clear();

        foreach (var configurationFailure in wizardState.ConfigurationFailures)
        {
            FailedConfigurations.Add(configurationFailure);
        }

        // An empty failure list leaves the flag false.
        HasFailedConfigurations = FailedConfigurations.Count > 0;

        // Asks the command manager to re-evaluate command availability now that the page has its
        // data.
        commandManager.InvalidateRequerySuggested();

        return Task.CompletedTask;
    }

    public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
    {
    }
}
