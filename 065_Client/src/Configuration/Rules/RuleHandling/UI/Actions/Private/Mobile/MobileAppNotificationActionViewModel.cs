/*
 * Edits one mobile-app notification action. InitializeInternalAsync takes the model being edited
 * or creates a new one, fills the camera list and picks a camera. TryGetAndValidateAsync writes
 * the camera choice into that model once validation passes. Message has no storage of its own and
 * reads and writes the model's text directly, so it must be raised again whenever the model is
 * replaced. A camera id is only kept when ShouldAssociateCamera is set.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;
using ActionType = WindowsClientApi.Services.RuleHandling.Actions.ActionType;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Mobile;

internal class MobileAppNotificationActionViewModel : StandardSelectableActionViewModelBase
{
    /// <summary>
    /// Source of both the camera list and the lookup of a single camera by id and server.
    /// </summary>
    private readonly ICameraCacheService cameraCacheService;

    public MobileAppNotificationActionViewModel(ICameraCacheService cameraCacheService)
        : base(
            Resources.SelectActionsDialog_SendMobileAppNotification,
            Resources.SelectActionsDialog_SendMobileAppNotification,
            Resources.SelectActionsDialog_MobileAppNotificationDescription,
            ActionType.SendMobileAppNotification,
            "send_mobile_app_notification",
            UserInteractionTelemetryResources.SendMobileAppNotification,
            "create-send-mobile-app-notification-actions")
    {
        this.cameraCacheService = cameraCacheService;

        // The rule is registered against Message, so validation checks the text held in the
        // current model.
        this.RegisterValidators(() => Message,
            new NotEmptyOrNullStringValidationRule { ErrorMessage = Resources.ValidationRuleMessage_MustNotBeEmpty });
    }

    public MobileAppNotificationActionModel MobileAppNotificationActionModel
    {
        get => Get<MobileAppNotificationActionModel>();
        set => Set(value);
    }

    public IConcurrentObservableCollection<CameraModel> Cameras { get; } = new ConcurrentObservableCollection<CameraModel>();

    public CameraModel SelectedCamera
    {
        get => Get<CameraModel>();
        set => Set(value);
    }

    /// <summary>
    /// Proxies the model's NotificationMessage: with no model the getter gives null and the setter
    /// drops the value but still raises the change.
    /// </summary>
    public string Message
    {
        get => MobileAppNotificationActionModel?.NotificationMessage;
        set
        {
            if (MobileAppNotificationActionModel is not null)
            {
                MobileAppNotificationActionModel.NotificationMessage = value;
            }

            OnPropertyChanged();
        }
    }

    public bool ShouldAssociateCamera
    {
        get => Get<bool>();
        set => Set(value);
    }

    public override Task<(bool IsValid, ActionModel? ActionModel)> TryGetAndValidateAsync(
        AggregatedRuleModel parentRule,
        IEnumerable<DeviceActionCapabilitiesDto> capabilities)
    {
        if (!Validate())
        {
            // On failure the model is still handed back, with false and without the camera choice
            // written into it.
            return Task.FromResult((false, (ActionModel?)MobileAppNotificationActionModel));
        }

        // The stored id is cleared whenever the association is off, even if a camera is selected;
        // for example, SelectedCamera with Id 7 and the flag off stores null.
        MobileAppNotificationActionModel.AssociatedCameraId = ShouldAssociateCamera ? SelectedCamera?.Id : null;
        return Task.FromResult((true, (ActionModel?)MobileAppNotificationActionModel));
    }

    protected override Task InitializeInternalAsync(AggregatedRuleModel parentRule, ActionModel? modelToEdit, IEnumerable<DeviceActionCapabilitiesDto> capabilities, int? defaultSelectedCameraId)
    {
        // Keeps the model being edited, or starts a new one on this server.
        MobileAppNotificationActionModel = (modelToEdit as MobileAppNotificationActionModel) ?? new MobileAppNotificationActionModel(null, null, ServerId);
        // Raised by hand because replacing the model through Set notifies only the model property,
        // not Message, which reads through it.
        OnPropertyChanged(nameof(Message));

        // The list is cleared first so that initializing again does not add the cameras twice.
        Cameras.Clear();
        // Only cameras on this server that the user has access to are offered.
        Cameras.AddRange(cameraCacheService.CameraList.Where(c => c.ServerId == ServerId && c.UserPrivileges.HasAccess).ToList());

        // A stored camera wins over the default camera; the association is on when a camera is stored.
        int? cameraId = MobileAppNotificationActionModel.AssociatedCameraId ?? defaultSelectedCameraId;
        // The camera is looked up in the cache by id and ServerId. For example, with no stored id
        // and a default of 3, camera 3 is selected but ShouldAssociateCamera stays false.
        SelectedCamera = cameraId.HasValue ? cameraCacheService.FindCamera(new CameraId(cameraId.Value, ServerId)) : null;
        ShouldAssociateCamera = MobileAppNotificationActionModel.AssociatedCameraId.HasValue;

        return Task.CompletedTask;
    }
}
