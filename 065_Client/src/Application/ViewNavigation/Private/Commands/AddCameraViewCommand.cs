/*
 * Adds a camera view frame to the selected server's root view layout. Execute starts ExecuteAsync,
 * which shows a CameraViewFrameDialog listing the server's accessible cameras. On OK, the edited
 * frame and the current root frame are converted to DTOs and sent to the live view remote service.
 * If the server returns an id, the new frame is navigated to. Execute relies on the base
 * CanExecute, which requires a selected server and view-edit permission, and does not check this
 * itself.
 */
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.Cache;
using Client.Common.Cameras.Process;
using Client.Configuration.Cameras.ViewSettings;
using Client.LiveView.Views.Data;
using Client.LiveView.WorkspaceLiveView;
using Telvonex.UI.Mvvm;
using Client.Properties;
using WindowsClientApi.Video.LiveViewLayout;
using Client.Common;

namespace Client.Application.ViewNavigation.Private.Commands
{
  /// <summary>
  /// Represents a command that adds a camera view frame
  /// </summary>
  public class AddCameraViewCommand : AddViewCommandBase
  {
    /// <summary>
    /// Used only after a successful add, to go to the frame the server created.
    /// </summary>
    private readonly IViewNavigationService viewNavigationService;

    #region Constructors

    /// <summary>
    /// Creates a new instance of the <see cref="AddCameraViewCommand"/> class with the specified parameters.
    /// </summary>    
    /// <param name="commandOptions">Command options</param>
    /// <param name="serverSelectionService">Dependency injection</param>
    /// <param name="cacheService">Dependency injection</param>    
    /// <param name="liveViewRemoteService">Dependency injection</param>        
    /// <param name="viewService">Dependency injection.</param>
    /// <param name="viewNavigationService">Dependency injection</param>
    public AddCameraViewCommand(CommandOptions commandOptions, IServerSelectionService serverSelectionService, ICacheService cacheService,
                                ILiveViewRemoteService liveViewRemoteService, IViewService viewService,
                                IViewNavigationService viewNavigationService)
      : base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService)
    {
      this.viewNavigationService = viewNavigationService;
    }

    #endregion Constructors

    #region CommandBase overrides    

    /// <summary>
    /// Executes the command
    /// </summary>
    public override void Execute(object parameter)
    {
      // The task is not awaited. The modal dialog runs before the first await, so Execute returns
      // once the dialog closes, with only the remote add and the navigation still pending.
      ExecuteAsync().FailOnFaulted();
    }

    #endregion CommandBase overrides    

    #region Implementation

    private async Task ExecuteAsync()
    {
      Log.Info("ControlEvent - Add camera view");
      var dialog = new CameraViewFrameDialog
      {
        Owner = Owner,
        Title = Properties.Resources.Views_Add_CameraView
      };
      // The frame starts with no name, whereas the grid and map commands seed a unique one.
      var cameraViewFrame = new CameraViewFrameDO(false);
      dialog.CameraViewFrame = cameraViewFrame;

      var cameraCache = CacheService.GetCache<ICameraCache>(SelectedServerId);
      dialog.ComboBoxCameras.ItemsSource = cameraCache.AccessibleCameras;

      // ShowDialog returns a nullable bool, and only true counts as confirmation, so a false or
      // null result adds nothing.
      if (dialog.ShowDialog() == true)
      {
        ViewFrameDto viewFrameDto = dialog.CameraViewFrame.ConvertToDto();
        FolderViewFrameDto rootViewFrame = RootViewFrame.ConvertToDto();
        // The root's current item count is passed as the position. For example, 4 items gives
        // position 4, one past the last index.
        ViewFrameDto addedViewFrameDTO = await LiveViewRemoteService.AddViewFrameAsync(viewFrameDto,
                                                                                            rootViewFrame,
                                                                                            rootViewFrame.LayoutItems.Count,
                                                                                            SelectedServerId);
        // Without an id the command ends without navigating.
        if (addedViewFrameDTO.Id.HasValue)
        {
          viewNavigationService.NavigateAfterFlush(addedViewFrameDTO.Id.Value);
        }
      }
    }

    #endregion Implementation
  }
}
