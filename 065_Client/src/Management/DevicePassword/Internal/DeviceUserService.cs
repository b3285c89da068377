/*
 * Runs device user operations inside a progress dialog shown over the owning view model: listing
 * users, adding and removing users, setting a password and checking PTZ support. Each operation
 * sets the dialog title and message, plus an error message for any Exception, and then delegates
 * to a facade. Every operation except the PTZ check also records a telemetry entry. Listing users
 * splits the results into successful and failed devices, and lets the user review the failures
 * through the invalid-device service before anything is returned.
 */
using WindowsClientApi.Video.Ptz;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Network;
using Client.Common.Telemetering;
using Client.Common.UI.Converters;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Management.Common.InvalidDevices;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.UserHandling;
using WindowsClientApi.VideoSourceHandling.Ptz;

namespace Client.Management.DevicePassword.Internal
{
  [SingleInstance]
  class DeviceUserService : IDeviceUserService
  {
    private readonly IDeviceUserFacade deviceUserFacade;
    private readonly IPtzFacade ptzFacade;
    private readonly IProgressService progressService;
    private readonly IInvalidDeviceService invalidDeviceService;
    private readonly ISetPasswordFacade setPasswordFacade;

    public DeviceUserService(IDeviceUserFacade deviceUserFacade, IProgressService progressService, IInvalidDeviceService invalidDeviceService, ISetPasswordFacade setPasswordFacade, IPtzFacade ptzFacade)
    {
      this.deviceUserFacade = deviceUserFacade;
      this.progressService = progressService;
      this.invalidDeviceService = invalidDeviceService;
      this.setPasswordFacade = setPasswordFacade;
      this.ptzFacade = ptzFacade;
    }

    /// <summary>
    /// Returns only the entries whose result is Ok. It returns null when some devices failed and
    /// ShowInvalidDevices returns false. For example, with three devices and one failure, the
    /// dialog lists that one device and, if the user accepts, the two good entries are returned.
    /// </summary>
    public Task<IList<DeviceUsersDto>> TryGetDeviceUsersAsync(IViewModelBase owner, IEnumerable<IdDto> deviceIds)
    {
      Parameter.RequiresNotNull(owner);

      return progressService.ShowProgressWithTelemetryAsync<IList<DeviceUsersDto>>(
        owner,
        async (model, ct) =>
        {
          model.Title = Resources.Users_Get_Title;
          model.Message = Resources.Users_Get;
          model.AddErrorMessage<Exception>(Resources.Users_Get_Failed);

          IReadOnlyList<DeviceUsersDto> deviceUsers = await deviceUserFacade.GetUsersAsync(deviceIds.ToList(), ct);
          var okDevices = deviceUsers.Where(deviceUser => deviceUser.Result == WindowsClientApi.DeviceHandling.Devices.DeviceOperationResult.Ok).ToList();
          // Because okDevices holds the same instances taken from deviceUsers, this leaves the
          // entries whose result is not Ok.
          var invalidDevices = deviceUsers.Except(okDevices).ToList();

          if (invalidDevices.Any())
          {
            // The progress dialog is hidden first so that it does not stay over the invalid-device
            // dialog while the user reviews the failures.
            model.Hide();
            // The invalid-device dialog is offered as cancelable only when at least one device
            // succeeded.
            var hasOkDevices = okDevices.Any();
            if (!ShowInvalidDevices(owner, invalidDevices, hasOkDevices))
            {
              // Null, not an empty list, tells the caller that the user stopped, so callers must
              // check for it.
              return null;
            }
          }

          return okDevices;
        },
        UserInteractionTelemetryResources.RetrievingUser);
    }

    public Task AddUserAsync(IViewModelBase owner, IEnumerable<IdDto> deviceIds, UserDto user)
    {
      Parameter.RequiresNotNull(owner);

      return progressService.ShowProgressWithTelemetryAsync(owner,
        (model, ct) =>
          {
            model.Title = Resources.Users_Add_Title;
            model.Message = Resources.Users_Add;
            model.AddErrorMessage<Exception>(Resources.Users_Add_Failed);

            // The device ids are materialized here, inside the progress callback; the cancellation
            // token is not passed to this call.
            return deviceUserFacade.StartAddUserJobAsync(deviceIds.ToList(), user);
          }, UserInteractionTelemetryResources.AddingUser);
    }

    /// <summary>
    /// Unlike the other operations, owner is not checked here; deviceIds must be non-null and
    /// contain at least one id.
    /// </summary>
    public Task SetPasswordAsync(IViewModelBase owner, IList<IdDto> deviceIds, string userName, string password)
    {
      Parameter.RequiresNotNull(deviceIds);
      Parameter.Requires(deviceIds.Any());

      return progressService.ShowProgressWithTelemetryAsync(owner,
        (model, ct) =>
        {
          model.Title = Resources.User_SetPassword_Title;
          model.Message = Resources.User_SetPassword;
          model.AddErrorMessage<Exception>(Resources.User_SetPassword_Failed);

          return setPasswordFacade.StartSetPasswordJobAsync(deviceIds, userName, password, ct);
        }, UserInteractionTelemetryResources.SettingPassword);
    }

    /// <summary>
    /// This is the only operation without a telemetry entry; a null deviceIds is passed on as null
    /// through the null-conditional call.
    /// </summary>
    public Task<IReadOnlyList<bool>> IsPtzAvailableAsync(IViewModelBase owner, IList<IdDto> deviceIds)
    {
      return progressService.ShowProgressAsync(
        owner,
        (model, ct) =>
        {
          model.Title = Resources.User_RetrievePtz_Title;
          model.Message = Resources.User_RetrievePtz;
          model.AddErrorMessage<Exception>(Resources.User_RetrievePtz_Failed);

          return ptzFacade.HasDevicesPtzAsync(deviceIds?.ToReadOnly(), ct);
        });
    }

    public Task RemoveUserAsync(IViewModelBase owner, IEnumerable<IdDto> deviceIds, string userName)
    {
      Parameter.RequiresNotNull(owner);

      return progressService.ShowProgressWithTelemetryAsync(owner,
        (model, ct) =>
          {
            model.Title = Resources.User_Remove_Title;
            model.Message = Resources.User_Remove;
            model.AddErrorMessage<Exception>(Resources.User_Remove_Failed);

            return deviceUserFacade.StartRemoveUserJobAsync(deviceIds.ToList(), userName);
          }, UserInteractionTelemetryResources.RemovingUser);
    }

    public Task AddUsersAsync(IViewModelBase owner, IEnumerable<UserAndDeviceIdDto> users)
    {
      Parameter.RequiresNotNull(owner);

      return progressService.ShowProgressWithTelemetryAsync(owner,
        async (model, ct) =>
          {
            model.Title = Resources.Users_Add_Title;
            model.Message = Resources.Users_Add;
            model.AddErrorMessage<Exception>(Resources.Users_Add_Failed);

            // Each entry carries its own user and password, so each device gets its own job.
            foreach (var user in users)
            {
              // Each entry gets a separate job for a single device, and the jobs are awaited one
              // after another. An exception therefore stops the entries that remain.
              await deviceUserFacade.StartAddUserJobAsync(new List<IdDto> { new IdDto(user.ServerId, user.DeviceId) }, user.User);
            }
          }, UserInteractionTelemetryResources.AddingUser);
    }

    public Task RemoveUsersAsync(IViewModelBase owner, IEnumerable<UserNameAndDeviceIdDto> users)
    {
      Parameter.RequiresNotNull(owner);

      return progressService.ShowProgressWithTelemetryAsync(owner,
        async (model, ct) =>
          {
            model.Title = Resources.User_Remove_Title;
            model.Message = Resources.User_Remove;
            model.AddErrorMessage<Exception>(Resources.User_Remove_Failed);

            // Devices that lose the same user name share one job.
            foreach (var group in users.GroupBy(user => user.UserName))
            {
              await deviceUserFacade.StartRemoveUserJobAsync(group.Select(user => new IdDto(user.ServerId, user.DeviceId)).ToList(), group.Key);
            }
          }, UserInteractionTelemetryResources.RemovingUser);
    }

    private bool ShowInvalidDevices(IViewModelBase owner, IEnumerable<DeviceUsersDto> invalidDevices, bool isCancelable)
    {
      // Each failed device becomes a row with its address, its MAC address and localized text for
      // its result.
      var invalid = invalidDevices.Select((invalidDevice) => new InvalidDeviceViewModel(new Address(invalidDevice.Address), invalidDevice.MacAddress, GetErrorMessage(invalidDevice)));
      return invalidDeviceService.ShowInvalidDevices(owner, invalid, isCancelable);
    }

    private static string GetErrorMessage(DeviceUsersDto invalidDevice)
    {
      // OperationTargetType.Device selects the device wording of the result text.
      return DeviceOperationResultToStringConverter.GetText(invalidDevice.Result, OperationTargetType.Device);
    }
  }
}
