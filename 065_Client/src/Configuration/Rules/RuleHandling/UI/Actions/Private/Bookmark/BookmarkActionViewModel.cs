/*
 * Edits a bookmark action for a rule. InitializeInternalAsync adopts or creates the
 * BookmarkActionModel, fills Cameras and preselects a camera. The SelectedCamera and BookmarkName
 * setters then write straight into that model. TryGetAndValidateAsync checks the title and the
 * camera choice and returns the same model with a validity flag. InitializeInternalAsync must run
 * before SelectedCamera is set, because that setter dereferences BookmarkAction.
 */
using System.Windows;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Telemetering;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Bookmark
{
    internal class BookmarkActionViewModel : StandardSelectableActionViewModelBase
    {
        private readonly IViewService viewService;
        private readonly ICameraCacheService? cameraCacheService;

        public BookmarkActionViewModel(ICameraCacheService? cameraCacheService, IViewService viewService)
            : base(Resources.SelectActionsDialog_Bookmark, Resources.SelectActionsDialog_Bookmark, Resources.SelectActionsDialog_BookmarkActionDescription, ActionType.Bookmark, "bookmark_action", Common.Telemetering.UserInteractionTelemetryResources.BookmarkAction, "create-a-bookmark-action")
        {
            this.cameraCacheService = cameraCacheService;
            this.viewService = viewService;

            // The title must be neither null nor empty, or Validate fails with the enter-title
            // message.
            RegisterValidators(() => BookmarkName, new NotEmptyOrNullStringValidationRule { ErrorMessage = Resources.ValidationRuleMessage_EnterTitle });
        }

        public BookmarkActionModel? BookmarkAction
        {
            get => Get<BookmarkActionModel>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<Common.Cameras.Data.CameraModel> Cameras { get; } = new ConcurrentObservableCollection<Common.Cameras.Data.CameraModel>();

        public Common.Cameras.Data.CameraModel? SelectedCamera
        {
            get => Get<Common.Cameras.Data.CameraModel>();
            set
            {
                Set(value);
                // Stores only the camera id in the model. Clearing the selection writes null.
                BookmarkAction!.CameraId = value?.Id;
            }
        }

        public string? BookmarkName
        {
            // Reads null until a model exists. In that state the setter discards the value but
            // still raises the change notification.
            get => BookmarkAction?.BookmarkName;
            set
            {
                if (BookmarkAction != null)
                {
                    BookmarkAction.BookmarkName = value;
                }
                OnPropertyChanged(nameof(BookmarkName));
            }
        }

        public override Task<(bool IsValid, ActionModel ActionModel)> TryGetAndValidateAsync(AggregatedRuleModel parentRule, IEnumerable<WindowsClientApi.Services.RuleHandling.DeviceActionCapabilitiesDto> capabilities)
        {
            if (!Validate())
            {
                // Even on failure the current model is returned, so the caller gets the edited
                // state together with false.
                return Task.FromResult<(bool IsValid, ActionModel Model)>((false, BookmarkAction!));
            }

            if (SelectedCamera == null)
            {
                // With a valid title but no camera, the user is told to pick one, using the
                // action's Name as the caption, and the result is marked invalid.
                viewService.ShowMessageBoxWithTelemetry(this, Resources.LiveViewActionDialog_Select_Camera, Name, MessageBoxButton.OK, MessageBoxImage.Information, Common.Telemetering.UserInteractionTelemetryResources.SelectACamera);
                return Task.FromResult<(bool IsValid, ActionModel Model)>((false, BookmarkAction!));
            }

            return Task.FromResult<(bool IsValid, ActionModel Model)>((true, BookmarkAction!));
        }

        protected override Task InitializeInternalAsync(AggregatedRuleModel parentRule, ActionModel? modelToEdit, IEnumerable<WindowsClientApi.Services.RuleHandling.DeviceActionCapabilitiesDto> capabilities, int? defaultSelectedCameraId)
        {
            // Editing reuses the passed model when it is a bookmark action. Otherwise a new one is
            // bound to this action's ServerId.
            BookmarkAction = (modelToEdit as BookmarkActionModel) ?? new BookmarkActionModel(null, null, ServerId);

            Cameras.Clear();
            // Only cameras on the same server that the user has access to are offered. The list is
            // rebuilt on each initialization.
            Cameras.AddRange(cameraCacheService!.CameraList.Where(c => c.ServerId == ServerId && c.UserPrivileges.HasAccess).ToList());

            if (BookmarkAction.CameraId.HasValue)
            {
                // A stored camera is looked up with the model's own ServerId. For example,
                // CameraId 5 resolves to camera 5 on the model's server.
                SelectedCamera = cameraCacheService.FindCamera(new CameraId(BookmarkAction.CameraId!.Value, BookmarkAction.ServerId));
            }
            else if (defaultSelectedCameraId.HasValue)
            {
                // The default camera id is looked up on this view model's ServerId, and only when
                // the model has no camera yet.
                SelectedCamera = cameraCacheService.FindCamera(new CameraId(defaultSelectedCameraId.Value, ServerId));
            }
            // All work is synchronous, so an already completed task is returned.
            return Task.CompletedTask;
        }
    }
}
