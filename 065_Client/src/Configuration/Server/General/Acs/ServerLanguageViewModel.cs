/*
 * View model for the server language setting. It loads the server's installed languages, shows the
 * code the server currently uses, and writes a new choice back when the user changes the
 * selection. UpdateServerLanguageSettingsAsync is the entry point for a newly selected server. The
 * SelectedServerLanguage setter starts a save without awaiting it, and CancellationTokenHandler
 * makes each new save cancel the one before. After the server call, the save checks
 * selectedServerId so a stale result is not shown, and on failure it restores the previous code
 * and warns the user.
 */
namespace Client.Configuration.Server.General.Acs
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using Client.Common.Telemetering;

    using WindowsClientApi.Common.ServerLanguage;
    using WindowsClientApi.Common.ServerManagement;

    using Properties = Client.Properties;

    /// <summary>
    /// Immutable pair used as a list entry. The selection is tracked by LanguageCode, not by the
    /// item instance.
    /// </summary>
    public class LanguageItemViewModel
    {
        public LanguageItemViewModel(string displayName, string languageCode)
        {
            this.LanguageCode = languageCode;
            this.DisplayName = displayName;
        }

        public string DisplayName { get; }

        public string LanguageCode { get; }
    }

    public class ServerLanguageViewModel : ViewModelBase
    {
        /// <summary>
        /// Fallback used when the server's saved code is not among the installed languages.
        /// </summary>
        private const string DefaultLanguageCode = "en";

        private readonly ILanguageFacade languageFacade;
        private readonly IViewService viewService;

        private ServerId selectedServerId;
        private CancellationTokenSource applyServerLanguageCts;

        public ServerLanguageViewModel(ServerId selectedServerId, IViewService viewService, ILanguageFacade languageFacade)
        {
            this.selectedServerId = selectedServerId;
            this.viewService = viewService;
            this.languageFacade = languageFacade;
        }

        public static string Title => Properties.Resources.ServerLanguageControl_ServerLanguageTitle;

        public IEnumerable<LanguageItemViewModel> Languages
        {
            get => this.Get<IEnumerable<LanguageItemViewModel>>();
            set
            {
                this.Set(value);
                // CanChangeServerLanguage is derived from Languages, so its change is raised
                // explicitly whenever the list is replaced.
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.CanChangeServerLanguage)));
            }
        }

        /// <summary>
        /// False while Languages is null or empty.
        /// </summary>
        public bool CanChangeServerLanguage => this.Languages?.Any() ?? false;

        public string SelectedServerLanguage
        {
            get => this.Get<string>();
            set
            {
                string oldSelectedServerLanguage = this.SelectedServerLanguage;
                // A save happens only for a real change between two non-null codes. Example: null
                // → "en" saves nothing, while "en" → "de" saves "de".
                bool shouldApplyClientLanguageChanges = value != oldSelectedServerLanguage &&
                                                        oldSelectedServerLanguage != null &&
                                                        value != null;
                this.Set(value);

                if (shouldApplyClientLanguageChanges)
                {
                    this.ApplyServerLanguageSettings(oldSelectedServerLanguage, this.SelectedServerLanguage);
                }
            }
        }

        /// <summary>
        /// Becomes true after each save attempt, whether it succeeded, failed or was cancelled.
        /// </summary>
        public bool ServerLanguageSaveAttempted
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Disposes without cancelling, so a save in flight still finishes.
            CancellationTokenHandler.DisposeCancellationTokenSource(ref this.applyServerLanguageCts);
        }

        internal async Task UpdateServerLanguageSettingsAsync(ServerId serverId, CancellationToken ct)
        {
            this.selectedServerId = serverId;
            await this.LoadServerLanguagesAsync();

            var serverLanguage = await this.languageFacade.GetServerLanguageAsync(serverId, ct);
            string savedServerLanguageCode = serverLanguage.LanguageCode;

            // With an empty Languages list, All returns true, so the code falls back to "en".
            if (this.Languages.All(l => l.LanguageCode != savedServerLanguageCode))
            {
                savedServerLanguageCode = DefaultLanguageCode;
            }

            // Resetting to null first makes both assignments skip the save, because one side is
            // null each time. Loading therefore never writes back to the server, yet a change
            // notification is still raised.
            this.SelectedServerLanguage = null;
            this.SelectedServerLanguage = savedServerLanguageCode;
        }

        private async Task LoadServerLanguagesAsync()
        {
            // The list is fetched only while it is missing or empty, so a later server switch
            // keeps the first non-empty list.
            if (this.Languages == null || !this.Languages.Any())
            {
                this.Languages = await this.GetInstalledLanguagesAsync();
            }
        }

        private async Task<IEnumerable<LanguageItemViewModel>> GetInstalledLanguagesAsync()
        {
            IReadOnlyList<ServerLanguageDto> languages = await this.languageFacade.GetInstalledLanguagesAsync(this.selectedServerId);
            // Sorted by display name. The result is a deferred LINQ query, so each enumeration
            // projects new item instances.
            return languages
                .Select(l => new LanguageItemViewModel(l.LanguageName, l.LanguageCode))
                .OrderBy(l => l.DisplayName);
        }

        private void ApplyServerLanguageSettings(string initialLanguageCode, string newLanguageCode)
        {
            // Cancels any earlier save still pending before this one starts.
            CancellationTokenHandler.RenewCancellationTokenSource(ref this.applyServerLanguageCts);
            // Not awaited, so the setter returns at once. Errors are handled inside
            // ApplyServerLanguageSettingsAsync.
            _ = this.ApplyServerLanguageSettingsAsync(
                    this.selectedServerId,
                    initialLanguageCode,
                    newLanguageCode,
                    this.applyServerLanguageCts.Token)
                .FailOnFaulted();
        }

        private async Task ApplyServerLanguageSettingsAsync(
            ServerId serverId,
            string initialLanguageCode,
            string newLanguageCode,
            CancellationToken ct)
        {
            try
            {
                // Stops before calling the server if a newer selection has already cancelled this
                // save.
                ct.ThrowIfCancellationRequested();

                var dto = new ServerLanguageDto(serverId, newLanguageCode);
                await this.languageFacade.SetServerLanguageAsync(dto, ct);

                // The selected server may have changed already so we need to check it before setting the selected language
                if (this.selectedServerId == serverId)
                {
                    // Goes through Set with the property name rather than the setter, so no
                    // further save is triggered.
                    this.Set(dto.LanguageCode, nameof(this.SelectedServerLanguage));
                }
            }
            catch (OperationCanceledException)
            {
                // Ignore
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Error when setting new server language {0}. Exception: {1}", newLanguageCode, e);

                if (this.selectedServerId == serverId)
                {
                    // Reverts to the code in place before the failed change, again bypassing the
                    // setter so no second save starts.
                    this.Set(initialLanguageCode, nameof(this.SelectedServerLanguage));
                }

                this.viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Properties.Resources.ServerLanguageControl_UpdateServerLanguageFailed,
                    Properties.Resources.ServerLanguageControl_ErrorPopupTitle,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.FailedToUpdateServerLanguage);
            }

            this.ServerLanguageSaveAttempted = true;
        }
    }
}
