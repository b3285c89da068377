/*
 * Lets the user pick a server's language from the languages installed on it and saves a change
 * asynchronously. UpdateServerLanguageSettingsAsync fills the list once, reads the saved code and
 * selects it; only a later user change of the selection starts a save. The save writes its result
 * through Set with the property name, which skips the setter, so a saved or reverted code never
 * starts another save. ServerLanguageSaveAttempted becomes true once any save attempt ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Properties;
using WindowsClientApi.Common.ServerLanguage;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Configuration.Server.General;

public class ServerLanguageViewModel : ViewModelBase
{
    /// <summary>
    /// Fallback selection when the server's saved code is not among the installed languages.
    /// </summary>
    private const string DefaultLanguageCode = "en";
    private readonly ILanguageFacade languageFacade;
    private readonly IViewService viewService;
    private ServerId selectedServerId;
    private CancellationTokenSource? applyServerLanguageCts;

    public ServerLanguageViewModel(
        ServerId selectedServerId,
        IViewService viewService,
        ILanguageFacade languageFacade)
    {
        this.selectedServerId = selectedServerId;
        this.viewService = viewService;
        this.languageFacade = languageFacade;
    }

    public static string Title => Resources.ServerLanguageControl_ServerLanguageTitle;

    public IEnumerable<LanguageItemViewModel>? Languages
    {
        get => Get<IEnumerable<LanguageItemViewModel>?>();
        set
        {
            Set(value);
            // CanChangeServerLanguage is computed from Languages, so bound views are told it
            // changed whenever the list is replaced.
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.CanChangeServerLanguage)));
        }
    }

    /// <summary>
    /// False for a null or empty list.
    /// </summary>
    public bool CanChangeServerLanguage => this.Languages?.Any() == true;

    public string? SelectedServerLanguage
    {
        get => Get<string?>();
        set
        {
            string initialLanguageCode = this.SelectedServerLanguage!;
            // A save starts only when the old and new codes are both non-null and differ; a move
            // to or from null is never saved.
            bool languageChanged = value != initialLanguageCode && initialLanguageCode is not null && value is not null;
            Set(value);
            if (languageChanged)
            {
                this.ApplyServerLanguageSettings(initialLanguageCode, this.SelectedServerLanguage!);
            }
        }
    }

    public bool ServerLanguageSaveAttempted
    {
        get => Get<bool>();
        set => Set(value);
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();
        CancellationTokenHandler.DisposeCancellationTokenSource(ref this.applyServerLanguageCts);
    }

    internal async Task UpdateServerLanguageSettingsAsync(ServerId serverId, CancellationToken ct)
    {
        this.selectedServerId = serverId;
        await this.LoadServerLanguagesAsync();
        var serverLanguageDto = await this.languageFacade.GetServerLanguageAsync(serverId, ct);
        string savedServerLanguageCode = serverLanguageDto.LanguageCode;
        // If the saved code matches no listed language, or the list is empty, the default is
        // selected instead; for example, a saved code absent from the list gives "en".
        if (this.Languages!.All(l => l.LanguageCode != savedServerLanguageCode))
        {
            savedServerLanguageCode = DefaultLanguageCode;
        }

        // With null as the previous value, the next assignment counts as no change, so loading a
        // server's language is not saved back.
        this.SelectedServerLanguage = null; // Workaround for auto-selection of 'en'-language
        this.SelectedServerLanguage = savedServerLanguageCode;
    }

    private async Task LoadServerLanguagesAsync()
    {
        // The list is fetched only while it is null or empty, so later calls reuse it even after a
        // switch to another server.
        if (this.Languages is null || !this.Languages.Any())
        {
            this.Languages = await this.GetInstalledLanguagesAsync();
        }
    }

    private async Task<IEnumerable<LanguageItemViewModel>> GetInstalledLanguagesAsync()
    {
        // Queried for the server set just before in UpdateServerLanguageSettingsAsync; no
        // cancellation token is passed.
        var languages = await this.languageFacade.GetInstalledLanguagesAsync(this.selectedServerId);

        // The LINQ query is lazy, so each enumeration of Languages re-runs the projection,
        // creating new items sorted by display name.
        return languages
            .Select(l => new LanguageItemViewModel(l.LanguageName, l.LanguageCode))
            .OrderBy(l => l.DisplayName);
    }

    private void ApplyServerLanguageSettings(string initialLanguageCode, string newLanguageCode)
    {
        CancellationTokenHandler.RenewCancellationTokenSource(ref this.applyServerLanguageCts);
        // The save is not awaited. The server id is taken now, so the result is applied only if
        // that server is still selected.
        this.ApplyServerLanguageSettingsAsync(this.selectedServerId, initialLanguageCode, newLanguageCode, this.applyServerLanguageCts.Token).CrashOnFaulted();
    }

    private async Task ApplyServerLanguageSettingsAsync(ServerId serverId, string initialLanguageCode, string newLanguageCode, CancellationToken ct)
    {
        try
        {
            // A save whose token is already cancelled stops before calling the facade.
            ct.ThrowIfCancellationRequested();
            ServerLanguageDto serverLanguageDto = new(serverId, newLanguageCode);
            await this.languageFacade.SetServerLanguageAsync(serverLanguageDto, ct);

            if (this.selectedServerId == serverId)
            {
                // Set with the property name stores the code and notifies without entering the
                // setter, so no further save starts.
                Set(serverLanguageDto.LanguageCode, propertyName: nameof(SelectedServerLanguage));
            }
        }
        catch (OperationCanceledException)
        {
            // Ignore
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn("Error when setting new server language {0}. Exception: {1}", newLanguageCode, ex);

            if (this.selectedServerId == serverId)
            {
                // Reverts the selection to the code held before the change, again bypassing the
                // setter.
                Set(initialLanguageCode, propertyName: nameof(this.SelectedServerLanguage));
            }

            // The warning is shown even when another server has been selected in the meantime.
            this.viewService.ShowMessageBoxWithTelemetry(
                            this,
                            Resources.ServerLanguageControl_UpdateServerLanguageFailed,
                            Resources.ServerLanguageControl_ErrorPopupTitle,
                            MessageBoxButton.OK,
                            MessageBoxImage.Warning,
                            UserInteractionTelemetryResources.FailedToUpdateServerLanguage);
        }

        // Reached after success, failure or cancellation, since both catch blocks swallow their
        // exception; nothing here sets it back to false.
        this.ServerLanguageSaveAttempted = true;
    }
}
