/*
 * Adds a map view frame to the selected server's root view layout. ExecuteAsync builds a map frame
 * with a unique default name and obtains a dialog view model for it from the injected factory. It
 * fills that view model with a title, the name and the server's accessible cameras, then shows
 * MapViewFrameDialog through ViewService against the host view model. On OK, the view model's
 * MapViewFrame and the root frame are sent as DTOs to the live view remote service, and the
 * returned id is navigated to. Execute relies on the base CanExecute for the server and permission
 * checks.
 */
using System;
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
  /// Represents a command that adds a map view frame
  /// </summary>
  public class AddMapViewCommand : AddViewCommandBase
  {
    /// <summary>
    /// Factory that turns a MapViewFrameDialogInfo of owner, frame and settings into the dialog's
    /// view model. A new view model is made on each run.
    /// </summary>
    private readonly Func<MapViewFrameDialogInfo, IMapViewFrameDialogViewModel> mapViewFrameDialogViewModelProvider;
    private readonly IViewNavigationService viewNavigationService;

    #region Constructors

    /// <summary>
    /// Creates a new instance of the <see cref="AddMapViewCommand"/> class with the specified parameters.
    /// </summary>    
    /// <param name="commandOptions">Command options</param>
    /// <param name="viewService">Dependency injection.</param>
    /// <param name="serverSelectionService">Dependency injection</param>
    /// <param name="cacheService">Dependency injection</param>    
    /// <param name="mapViewFrameProvider">Dependency injection for map view frame dialog view model</param>    
    /// <param name="liveViewRemoteService">Dependency injection</param>    
    /// <param name="viewNavigationService">Dependency injection</param>
    public AddMapViewCommand(CommandOptions commandOptions, IViewService viewService, IServerSelectionService serverSelectionService, 
                             ICacheService cacheService, Func<MapViewFrameDialogInfo, IMapViewFrameDialogViewModel> mapViewFrameProvider,
                             ILiveViewRemoteService liveViewRemoteService, IViewNavigationService viewNavigationService)
      : base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService)
    {
      // The constructor parameter is named mapViewFrameProvider, but it is stored as the dialog
      // view model factory.
      mapViewFrameDialogViewModelProvider = mapViewFrameProvider;
      this.viewNavigationService = viewNavigationService;
    }

    #endregion Constructors

    #region CommandBase overrides    

    /// <summary>
    /// Executes the command
    /// </summary>
    public override void Execute(object parameter)
    {
      // Not awaited. Execute returns after the modal dialog closes, while the remote add and the
      // navigation may still be running.
      ExecuteAsync().FailOnFaulted();
    }

    #endregion CommandBase overrides        

    #region Implementation

    private async Task ExecuteAsync()
    {
      Log.Info("ControlEvent - Add map view");
      var mapFrame = new MapViewFrameDO();
      // The unique name is taken from the root frame read fresh from the selected server's view
      // cache.
      mapFrame.Name = RootViewFrame.GetUniqueViewFrameName(Properties.Resources.Views_New_MapViewFrameName);
      var dialogMapViewFrameDialogViewModel = mapViewFrameDialogViewModelProvider(new MapViewFrameDialogInfo(owner: Owner, mapViewFrameDO:mapFrame, settings: Client.Properties.Settings.Default));
      dialogMapViewFrameDialogViewModel.Title = Resources.MapViewFrameDialog_AddTitle;
      // The name is given to the view model separately from the frame object it already holds.
      dialogMapViewFrameDialogViewModel.Name = mapFrame.Name;

      var cameraCache = CacheService.GetCache<ICameraCache>(SelectedServerId);
      dialogMapViewFrameDialogViewModel.CameraCollectionView = cameraCache.AccessibleCameras;

      // Unlike the camera and grid commands, this dialog is shown through ViewService with a view
      // model, not built directly.
      var mapViewFrameDialogResult = ViewService.ShowDialog<MapViewFrameDialog>(HostViewModel, dialogMapViewFrameDialogViewModel);

      if (mapViewFrameDialogResult == true)
      {
        // The frame is read back from the view model after the dialog, not from the local
        // mapFrame.
        ViewFrameDto viewFrameDto = dialogMapViewFrameDialogViewModel.MapViewFrame.ConvertToDto();
        FolderViewFrameDto rootViewFrame = RootViewFrame.ConvertToDto();
        // The position is the root's item count, for example 5 items gives position 5, one past
        // the last index.
        ViewFrameDto addedViewFrameDTO = await LiveViewRemoteService.AddViewFrameAsync(viewFrameDto,
                                                                                            rootViewFrame,
                                                                                            rootViewFrame.LayoutItems.Count,
                                                                                            SelectedServerId);
        // Navigation runs only when the server assigned an id.
        if (addedViewFrameDTO.Id.HasValue)
        {
          viewNavigationService.NavigateAfterFlush(addedViewFrameDTO.Id.Value);
        }
      }
    }

    #endregion Implementation
  }
}
