/*
 * Dialog view model that either adds a new external event source or edits an existing one,
 * depending on whether ProviderParameters carries a source to edit. On load, and on each server
 * selection change, it rebuilds the selected server's view frame list from the view cache with an
 * empty entry first, then preselects the edited source's view. Validators on the name and the
 * server gate the form, and IsFormFilled runs them. OK builds an add or edit request from the
 * chosen server and view frame and sends it through the facade while progress is shown. Base OK
 * handling runs only on success; otherwise a warning appears and false is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cache.Views;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.ValidationRules;
using Client.Views.Data;
using WindowsClientApi.Video.ExternalData;
using WindowsClientApi.Video.ExternalData.Management;

namespace Client.Configuration.Devices.ExternalEventManagement.Private
{
    internal class ExternalDataSourceDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Null when adding. It decides IsAdding, the title, the initial name and the initial
        /// server and view selection.
        /// </summary>
        private readonly ExternalEventSourceModel sourceToBeEdited;
        /// <summary>
        /// Read only by IsUnique, for the duplicate-name check.
        /// </summary>
        private readonly IEnumerable<ExternalEventSourceModel> existingSources;
        private readonly IExternalEventManagementFacade externalEventsManagementFacade;
        private readonly IProgressService progressService;
        private readonly IViewCacheService viewCacheService;
        private readonly IViewService viewService;

        /// <summary>
        /// View frames offered for the selected server. The whole list is rebuilt on each server
        /// change.
        /// </summary>
        public IConcurrentObservableCollection<ViewFrameModel> ViewFrames { get; } =
            new ConcurrentObservableCollection<ViewFrameModel>();

        public ExternalDataSourceDialogViewModel(
            ProviderParameters dialogParameters,
            DialogServerSelectionViewModelProvider dialogServerSelectionViewModelProvider,
            IExternalEventManagementFacade externalEventsManagementFacade,
            IProgressService progressService,
            IViewCacheService viewCacheService,
            IViewService viewService)
        {
            sourceToBeEdited = dialogParameters.SourceToBeEdited;
            existingSources = dialogParameters.ExistingSources;
            this.externalEventsManagementFacade = externalEventsManagementFacade;
            this.progressService = progressService;
            this.viewCacheService = viewCacheService;
            this.viewService = viewService;
            // The mode is fixed at construction and never changes for this dialog.
            IsAdding = sourceToBeEdited == null;
            Title = IsAdding
                ? Properties.Resources.AddExternalDataSource
                : Properties.Resources.EditExternalDataSource;
            ExternalEventSourceName = sourceToBeEdited?.Name;
            // Add mode starts with ServerId.Empty, meaning no server. Edit mode preselects the
            // source's server.
            var serverSelectionControlParameters = new ServerSelectionControlParameters(
                sourceToBeEdited == null ? ServerId.Empty : new ServerId(sourceToBeEdited.ServerId), true, false);
            ServerSelectionViewModel = dialogServerSelectionViewModelProvider(serverSelectionControlParameters);

            // Registered last because IsUnique reads existingSources and ServerSelectionViewModel,
            // which are set above.
            RegisterValidators();
        }

        public bool IsAdding { get; }

        public string ExternalEventSourceName
        {
            get { return Get<string>(); }
            set
            {
                Set(value);
                // Raising every property makes bindings re-read IsFormFilled, which re-validates
                // after each keystroke.
                NotifyAllPropertiesChanged();
            }
        }

        public IDialogServerSelectionControlViewModel ServerSelectionViewModel { get; }

        /// <summary>
        /// Reads through to the selection control and has no storage of its own.
        /// </summary>
        public ServerId SelectedServerId => ServerSelectionViewModel.SelectedServerId;

        public ViewFrameModel SelectedViewFrame
        {
            get { return Get<ViewFrameModel>(); }
            set
            {
                Set(value);
                // Again raises all properties, so a view choice also refreshes IsFormFilled.
                NotifyAllPropertiesChanged();
            }
        }

        public string Title { get; }

        /// <summary>
        /// Computed on every read by running all registered validators.
        /// </summary>
        public bool IsFormFilled => Validate();

        public override void OnLoaded()
        {
            base.OnLoaded();
            // The handler is attached here and detached in OnUnloaded. The first populate covers
            // the server already preselected in edit mode.
            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
            PopulateViewFramesCollection();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
        }

        protected override async Task<bool> OnOkAsync()
        {
            return IsAdding ? await AddSourceAsync() : await EditSourceAsync();
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            PopulateViewFramesCollection();
        }

        /// <summary>
        /// Request building, the progress-wrapped save and result handling run strictly in this
        /// order.
        /// </summary>
        private async Task<bool> AddSourceAsync()
        {
            var addExternalEventSourceRequestDto = CreateAddExternalEventSourceRequestDto();
            var result = await AddExternalEventSourceWhileShowingProgressAsync(addExternalEventSourceRequestDto);
            return await HandleAddAndEditResultAsync(result);
        }

        private async Task<bool> EditSourceAsync()
        {
            var externalEventSourceRequestDto = CreateEditExternalEventSourceRequestDto();
            var result = await EditExternalEventSourceWhileShowingProgressAsync(externalEventSourceRequestDto);
            return await HandleAddAndEditResultAsync(result);
        }

        /// <summary>
        /// On success, base OK handling runs. On failure, a warning with telemetry is shown and
        /// false is returned without it.
        /// </summary>
        private async Task<bool> HandleAddAndEditResultAsync(bool result)
        {
            if (result)
            {
                return await base.OnOkAsync();
            }

            viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.ExternalDataSourceDialog_FailedToSave,
                Properties.Resources.Error, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning,
                Common.Telemetering.UserInteractionTelemetryResources.FailedToSaveExternalDataSource);
            return false;
        }

        private async Task<bool> AddExternalEventSourceWhileShowingProgressAsync(
            AddExternalEventSourceRequestDto externalEventSourceRequestDto)
        {
            // Starts false and is set inside the progress callback to what the facade returned,
            // then read once the progress call has completed.
            var result = false;
            await progressService.ShowProgressWithTelemetryAsync(this,
                async (model, ct) =>
                {
                    model.Title = Properties.Resources.ExternalDataSourceDialog_AddTitle;
                    model.Message = Properties.Resources.ExternalDataSourceDialog_SavingToDatabase;
                    result = await externalEventsManagementFacade.AddExternalEventSourceAsync(externalEventSourceRequestDto, CancellationToken.None);
                }, Common.Telemetering.UserInteractionTelemetryResources.SavingExternalDataSourceToDatabase);
            return result;
        }

        private async Task<bool> EditExternalEventSourceWhileShowingProgressAsync(
            EditExternalEventSourceRequestDto externalEventSourceRequestDto)
        {
            // Same pattern as the add path, with the edit title and the edit facade call.
            var result = false;
            await progressService.ShowProgressWithTelemetryAsync(this,
                async (model, ct) =>
                {
                    model.Title = Properties.Resources.ExternalDataSourceDialog_EditTitle;
                    model.Message = Properties.Resources.ExternalDataSourceDialog_SavingToDatabase;
                    result = await externalEventsManagementFacade.EditExternalEventSourceAsync(externalEventSourceRequestDto, CancellationToken.None);
                }, Common.Telemetering.UserInteractionTelemetryResources.SavingExternalDataSourceToDatabase);
            return result;
        }

        private EditExternalEventSourceRequestDto CreateEditExternalEventSourceRequestDto()
        {
            var viewFrameDto = CreateViewFrameDto();
            // Keeps the source's original SourceId and SourceKey. Only the server, name and view
            // frame come from the form.
            var editExternalEventSourceRequestDto = new EditExternalEventSourceRequestDto((Guid)SelectedServerId,
                sourceToBeEdited.SourceId, sourceToBeEdited.SourceKey, ExternalEventSourceName, viewFrameDto);
            return editExternalEventSourceRequestDto;
        }

        private AddExternalEventSourceRequestDto CreateAddExternalEventSourceRequestDto()
        {
            var viewFrameDto = CreateViewFrameDto();
            // The new source key is the current UTC time in Unix milliseconds, written with
            // invariant culture, so 1234567890123 becomes the string "1234567890123" with no group
            // separators.
            var sourceKey = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(System.Globalization.CultureInfo.InvariantCulture);
            var addExternalEventSourceRequestDto = new AddExternalEventSourceRequestDto((Guid)SelectedServerId,
                sourceKey, ExternalEventSourceName, viewFrameDto);
            return addExternalEventSourceRequestDto;
        }

        private WindowsClientApi.Services.Views.ViewFrame.ViewFrameDto CreateViewFrameDto()
        {
            // Uses whichever entry is selected, including the leading Empty placeholder if it was
            // left chosen.
            return new WindowsClientApi.Services.Views.ViewFrame.ViewFrameDto((Guid)SelectedServerId, SelectedViewFrame.Id,
                SelectedViewFrame.Version, SelectedViewFrame.Name);
        }

        private void PopulateViewFramesCollection()
        {
            // With no server selected, the list keeps its previous contents and is not cleared.
            if (SelectedServerId == ServerId.Empty) return;
            var serverRoot = viewCacheService.GetServerRoot(SelectedServerId);
            // Keeps every frame except folders and webpage frames that have a WebPageId. A webpage
            // frame whose WebPageId is null stays in the list.
            var viewFrameList = serverRoot.GetAllViewFrames(l => l.Parent is FolderViewFrame)
                .Where(v => !(v is FolderViewFrame || v is WebpageViewFrame webpageViewFrame && webpageViewFrame.WebPageId != null))
                .ToList();

            ViewFrames.Clear();
            // The placeholder is always first, so the FirstOrDefault fallbacks below land on it.
            ViewFrames.Add(ViewFrameModel.Empty);
            ViewFrames.AddRange(viewFrameList.Convert(CreateViewFrameModel));
            SelectViewFromModel();
        }

        private static ViewFrameModel CreateViewFrameModel(ViewFrame viewFrame)
        {
            return new ViewFrameModel(viewFrame.Id, viewFrame.Name, viewFrame.Version);
        }

        private void SelectViewFromModel()
        {
            // In add mode, or for a source without a view, the first entry is chosen. A view id
            // not found on this server, for example after switching servers, also falls back to
            // the first entry.
            SelectedViewFrame = sourceToBeEdited?.ViewId == null 
                ? ViewFrames.FirstOrDefault() 
                : ViewFrames.FirstOrDefault(v => v.Id == sourceToBeEdited.ViewId) ?? ViewFrames.FirstOrDefault();
        }

        /// <summary>
        /// Carries the dialog's mode and context. CreateForAdd leaves SourceToBeEdited null, and
        /// that null is what puts the view model into add mode.
        /// </summary>
        public struct ProviderParameters
        {
            public ExternalEventSourceModel SourceToBeEdited;
            public IEnumerable<ExternalEventSourceModel> ExistingSources;

            public static ProviderParameters CreateForAdd(IEnumerable<ExternalEventSourceModel> existingSources)
            {
                return new ProviderParameters() { SourceToBeEdited = null, ExistingSources = existingSources };
            }

            public static ProviderParameters CreateForEdit(ExternalEventSourceModel sourceToBeEdited,
                IEnumerable<ExternalEventSourceModel> existingSources)
            {
                return new ProviderParameters() { SourceToBeEdited = sourceToBeEdited, ExistingSources = existingSources };
            }
        }

        private void RegisterValidators()
        {
            // The name must be non-empty, have no leading or trailing spaces and be unique on the
            // selected server. A server must also be selected.
            RegisterValidators(() => ExternalEventSourceName,
                new NotEmptyOrNullStringValidationRule(Properties.Resources.ExternalDataSourceDialog_NameCannotBeEmpty));
            RegisterValidators(() => ExternalEventSourceName,
                new LeadingTrailingSpacesValidationRule(Properties.Resources.leading_or_trailing_spaces_error));

            RegisterValidators(() => SelectedServerId,
                new NotNullValidator(Properties.Resources.ExternalDataSourceDialog_ServerHasToBeSelected));
            RegisterValidators(() => ExternalEventSourceName,
                new TrueOnBoolFuncValidationRule(Properties.Resources.DuplicateExternalDataSourceName) { BoolFunc = IsUnique });
        }

        /// <summary>
        /// Compares only name and server id; ServerName is set but not compared. String == is
        /// ordinal and case-sensitive, so "Door" and "door" count as different names.
        /// </summary>
        private bool IsUnique()
        {
            var eventDataSource = new ExternalEventSourceModel()
            {
                ServerId = (Guid)SelectedServerId,
                ServerName = ServerSelectionViewModel.SelectedServerViewModel.ServerName,
                Name = ExternalEventSourceName
            };

            return !existingSources.Contains(e =>
                e.Name == eventDataSource.Name && e.ServerId == eventDataSource.ServerId);
        }
    }
}
