/*
 * Drives the dialog that adds a new external data source, or edits an existing one, on a chosen
 * server and links it to a view frame. The mode is fixed at construction by whether a source to
 * edit was passed. The server selection control preselects that source's server, and once the
 * dialog is loaded every server change refills the view-frame list. On OK the name, server and
 * view frame go into an add or edit request, which is sent through the management facade under a
 * progress display. The base OK handling runs only when the facade reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cache.Views;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.ServerSelection;
using Telvonex.UI.Telemetry;
using Client.Common.UI.ValidationRules;
using Client.Properties;
using Client.Views.Data;
using WindowsClientApi.VideoSourceHandling.ExternalData.Management;

namespace Client.Configuration.Devices.ExternalDataManagement.Private
{
    internal class ExternalDataSourceDialogViewModel : DialogViewModelBase
    {
        private readonly ExternalDataSourceModel sourceToBeEdited;
        private readonly IEnumerable<ExternalDataSourceModel> existingSources;
        private readonly IExternalDataManagementFacade externalDatasManagementFacade;
        private readonly IProgressService progressService;
        private readonly IViewCacheService viewCacheService;
        private readonly IViewService viewService;

        /// <summary>
        /// After each refill the first entry is ViewFrameModel.Empty, so the selection can fall
        /// back to no view.
        /// </summary>
        public IConcurrentObservableCollection<ViewFrameModel> ViewFrames { get; } =
            new ConcurrentObservableCollection<ViewFrameModel>();

        public ExternalDataSourceDialogViewModel(
            ProviderParameters dialogParameters,
            Common.UI.Controls.ServerSelection.DialogServerSelectionViewModelProvider dialogServerSelectionViewModelProvider,
            IExternalDataManagementFacade externalDatasManagementFacade,
            IProgressService progressService,
            IViewCacheService viewCacheService,
            IViewService viewService)
        {
            sourceToBeEdited = dialogParameters.SourceToBeEdited;
            existingSources = dialogParameters.ExistingSources;
            this.externalDatasManagementFacade = externalDatasManagementFacade;
            this.progressService = progressService;
            this.viewCacheService = viewCacheService;
            this.viewService = viewService;

            // A null source to edit means add mode, which is what ProviderParameters.CreateForAdd
            // produces.
            IsAdding = sourceToBeEdited == null;
            Title = IsAdding ? Resources.AddExternalDataSource : Resources.EditExternalDataSource;
            ExternalDataSourceName = sourceToBeEdited?.Name;

            // In add mode no server is preselected (ServerId.Empty), so the view-frame list stays
            // empty until the user picks a server.
            var serverSelectionParameters = new ServerSelectionControlParameters(
                sourceToBeEdited != null ? new ServerId(sourceToBeEdited.ServerId) : ServerId.Empty,
                false);

            ServerSelectionViewModel = dialogServerSelectionViewModelProvider.Invoke(serverSelectionParameters);

            RegisterValidators();
        }

        public bool IsAdding { get; }

        public string ExternalDataSourceName
        {
            get => Get<string>();
            set
            {
                Set(value);
                // Raising change notification for every property lets bindings re-read
                // IsFormFilled, which has no notification of its own and re-runs Validate on each
                // read.
                NotifyAllPropertiesChanged();
            }
        }

        public IDialogServerSelectionControlViewModel ServerSelectionViewModel { get; }

        public ServerId SelectedServerId => ServerSelectionViewModel.SelectedServerId;

        public ViewFrameModel SelectedViewFrame
        {
            get => Get<ViewFrameModel>();
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public string Title { get; }

        public bool IsFormFilled => Validate();

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Server-change refreshes are tied to the loaded period by subscribing here and
            // unsubscribing in OnUnloaded. The list is also filled once directly, because no
            // change event has fired for the preselected server.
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
            if (IsAdding)
            {
                return await AddSourceAsync();
            }

            return await EditSourceAsync();
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            PopulateViewFramesCollection();
        }

        private async Task<bool> AddSourceAsync()
        {
            var requestDto = CreateAddExternalDataSourceRequestDto();
            var result = await AddExternalDataSourceWhileShowingProgressAsync(requestDto);
            return await HandleAddAndEditResultAsync(result);
        }

        private async Task<bool> EditSourceAsync()
        {
            var requestDto = CreateEditExternalDataSourceRequestDto();
            var result = await EditExternalDataSourceWhileShowingProgressAsync(requestDto);
            return await HandleAddAndEditResultAsync(result);
        }

        /// <summary>
        /// Only success continues into base.OnOkAsync. On failure a warning box with telemetry is
        /// shown and false is returned without calling the base handler.
        /// </summary>
        private async Task<bool> HandleAddAndEditResultAsync(bool result)
        {
            if (result)
            {
                return await base.OnOkAsync();
            }

            viewService.ShowMessageBoxWithTelemetry(this,
                Resources.ExternalDataSourceDialog_FailedToSave,
                Resources.Error,
                MessageBoxButton.OK,
                MessageBoxImage.Warning,
                UserInteractionTelemetryResources.FailedToSaveExternalDataSource);

            return false;
        }

        private async Task<bool> AddExternalDataSourceWhileShowingProgressAsync(
            AddExternalDataSourceRequestDto externalDataSourceRequestDto)
        {
            var result = false;

            // The lambda stores the facade result in the captured local, which is read after the
            // awaited progress call has finished.
            await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Resources.ExternalDataSourceDialog_AddTitle;
                model.Message = Resources.ExternalDataSourceDialog_SavingToDatabase;
                result = await externalDatasManagementFacade.AddExternalDataSourceAsync(externalDataSourceRequestDto,
                    CancellationToken.None);
            }, UserInteractionTelemetryResources.SavingExternalDataSourceToDatabase);

            return result;
        }

        private async Task<bool> EditExternalDataSourceWhileShowingProgressAsync(
            EditExternalDataSourceRequestDto externalDataSourceRequestDto)
        {
            var result = false;

            await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Resources.ExternalDataSourceDialog_EditTitle;
                model.Message = Resources.ExternalDataSourceDialog_SavingToDatabase;
                result = await externalDatasManagementFacade.EditExternalDataSourceAsync(externalDataSourceRequestDto,
                    CancellationToken.None);
            }, UserInteractionTelemetryResources.SavingExternalDataSourceToDatabase);

            return result;
        }

        private EditExternalDataSourceRequestDto CreateEditExternalDataSourceRequestDto()
        {
            // Edit keeps the source's existing id and key and sends the current name, server and
            // view frame.
            return new EditExternalDataSourceRequestDto(
                (Guid)SelectedServerId,
                sourceToBeEdited.SourceId,
                sourceToBeEdited.SourceKey,
                ExternalDataSourceName,
                SelectedViewFrame.Id);
        }

        private AddExternalDataSourceRequestDto CreateAddExternalDataSourceRequestDto()
        {
            // A new source gets a key built from the current UTC time in Unix milliseconds,
            // formatted with the invariant culture so the text does not depend on the user's
            // locale.
            var sourceKey = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
                .ToString(System.Globalization.CultureInfo.InvariantCulture);

            return new AddExternalDataSourceRequestDto(
                (Guid)SelectedServerId,
                sourceKey,
                ExternalDataSourceName,
                SelectedViewFrame.Id);
        }

        private void PopulateViewFramesCollection()
        {
            // With no server selected the method returns before touching ViewFrames, so the
            // previous list and selection stay unchanged.
            if (SelectedServerId == ServerId.Empty)
            {
                return;
            }

            // Asks the server's cached root for its view frames, passing a predicate on the parent
            // being a folder. It then drops folders themselves and webpage frames that carry a
            // WebPageId.
            var allViewFrames = viewCacheService.GetServerRoot(SelectedServerId).GetAllViewFrames(l => l.Parent is FolderViewFrame)
                .Where(v => !(v is FolderViewFrame || v is WebpageViewFrame { WebPageId: not null }))
                .ToList();

            // Order matters here: clear the list, add the placeholder, add the items, then select.
            // SelectViewFromModel relies on the placeholder being the first entry as its fallback.
            ViewFrames.Clear();
            ViewFrames.Add(ViewFrameModel.Empty);
            ViewFrames.AddRange(allViewFrames.Convert(CreateViewFrameModel));

            SelectViewFromModel();
        }

        private static ViewFrameModel CreateViewFrameModel(ViewFrame viewFrame)
        {
            return new ViewFrameModel(viewFrame.Id, viewFrame.Name, viewFrame.Version);
        }

        private void SelectViewFromModel()
        {
            // Picks the edited source's view by Id. The first entry, the Empty placeholder, is
            // chosen if there is no edited source, the source has no ViewId, or that view is not
            // in the current server's list. For example, editing a source linked to a view on
            // server A and switching to server B leaves Empty selected unless B has a frame with
            // that Id.
            SelectedViewFrame = sourceToBeEdited?.ViewId == null
                ? ViewFrames.FirstOrDefault()
                : ViewFrames.FirstOrDefault(v => v.Id == sourceToBeEdited.ViewId) ?? ViewFrames.FirstOrDefault();
        }

        private void RegisterValidators()
        {
            // Three rules apply to the name and one to the server. The uniqueness rule evaluates
            // IsUnique as its bool function.
            RegisterValidators(() => ExternalDataSourceName,
                new NotEmptyOrNullStringValidationRule(Resources.ExternalDataSourceDialog_NameCannotBeEmpty));

            RegisterValidators(() => ExternalDataSourceName,
                new LeadingTrailingSpacesValidationRule(Resources.leading_or_trailing_spaces_error));

            RegisterValidators(() => SelectedServerId,
                new NotNullValidator(Resources.ExternalDataSourceDialog_ServerHasToBeSelected));

            RegisterValidators(() => ExternalDataSourceName,
                new TrueOnBoolFuncValidationRule(Resources.DuplicateExternalDataSourceName) { BoolFunc = IsUnique });
        }
        
        /// <summary>
        /// A name counts as taken when an existing source has the same Name, compared with
        /// case-sensitive string equality, and the same server id. The same name on another server
        /// passes.
        /// </summary>
        private bool IsUnique()
        {
            var editedSource = new ExternalDataSourceModel
            {
                ServerId = (Guid)SelectedServerId,
                ServerName = ServerSelectionViewModel.SelectedServerViewModel.ServerName,
                Name = ExternalDataSourceName
            };

            return !existingSources.Contains(e => e.Name == editedSource.Name && e.ServerId == editedSource.ServerId);
        }

        /// <summary>
        /// CreateForAdd leaves the source null, which the constructor reads as add mode, and
        /// CreateForEdit supplies the source to change. Both pass along the existing sources that
        /// IsUnique checks against.
        /// </summary>
        public struct ProviderParameters
        {
            public ExternalDataSourceModel SourceToBeEdited;
            public IEnumerable<ExternalDataSourceModel> ExistingSources;

            public static ProviderParameters CreateForAdd(IEnumerable<ExternalDataSourceModel> existingSources)
            {
                return new ProviderParameters { SourceToBeEdited = null, ExistingSources = existingSources };
            }

            public static ProviderParameters CreateForEdit(ExternalDataSourceModel sourceToBeEdited,
                IEnumerable<ExternalDataSourceModel> existingSources)
            {
                return new ProviderParameters
                    { SourceToBeEdited = sourceToBeEdited, ExistingSources = existingSources };
            }
        }
    }
}
