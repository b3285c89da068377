/*
 * Adds a grid view frame to the selected server's root view layout. ExecuteAsync prepares a
 * GridViewFrameDialog with a unique default name, the server's accessible cameras, a list of the
 * root's existing layout items and a server selection view model. On OK it writes the edited name
 * back into the frame and sends the frame and the root DTO to the live view remote service. It
 * then navigates to the returned id. Execute relies on the base CanExecute for the server and
 * permission checks.
 */
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.Cache;
using Client.Common.Cameras.Process;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Cameras.ViewSettings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.WorkspaceLiveView;
using Telvonex.UI.Mvvm;
using Client.Properties;
using WindowsClientApi.Video.LiveViewLayout;
using Client.Views.Data;
using Client.Common;

namespace Client.Application.ViewNavigation.Private.Commands
{
  /// <summary>
  /// Represents a command that adds a grid view frame
  /// </summary>
  public class AddGridViewCommand : AddViewCommandBase
  {
    /// <summary>
    /// Factory called with the dialog's control parameters to build the server selection view
    /// model.
    /// </summary>
    private readonly DialogServerSelectionViewModelProvider serverSelectionViewModelProvider;
    /// <summary>
    /// Passed into the dialog so it can offer grid configurations.
    /// </summary>
    private readonly IGridConfigurations gridConfigurations;
    /// <summary>
    /// Used only after a successful add, to go to the new frame.
    /// </summary>
    private readonly IViewNavigationService viewNavigationService;

    #region Constructors

    /// <summary>
    /// Creates a new instance of the <see cref="AddGridViewCommand"/> class with the specified parameters.
    /// </summary>    
    /// <param name="commandOptions">Command options</param>
    /// <param name="serverSelectionService">Dependency injection</param>
    /// <param name="cacheService">Dependency injection</param>    
    /// <param name="serverSelectionViewModelProvider">Dependency injection</param>
    /// <param name="liveViewRemoteService">Dependency injection</param>    
    /// <param name="gridConfigurations">Dependency injection</param>    
    /// <param name="viewService">Dependency injection.</param>
    /// <param name="viewNavigationService">Dependency injection</param>
    public AddGridViewCommand(CommandOptions commandOptions, IServerSelectionService serverSelectionService, ICacheService cacheService, 
                              DialogServerSelectionViewModelProvider serverSelectionViewModelProvider, ILiveViewRemoteService liveViewRemoteService,
                              IGridConfigurations gridConfigurations, IViewService viewService, IViewNavigationService viewNavigationService)
      : base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService)
    {
      this.serverSelectionViewModelProvider = serverSelectionViewModelProvider;
      this.gridConfigurations = gridConfigurations;
      this.viewNavigationService = viewNavigationService;
    }

    #endregion Constructors

    #region CommandBase overrides    

    /// <summary>
    /// Executes the command
    /// </summary>
    public override void Execute(object parameter)
    {
      // The dialog is modal and runs before the first await, so Execute returns when it closes,
      // leaving the remote add and the navigation pending.
      ExecuteAsync().FailOnFaulted();
    }

    #endregion CommandBase overrides    

    #region Implementation

    private async Task ExecuteAsync()
    {
      Log.Info("ControlEvent - Add grid view");
      var dialog = new GridViewFrameDialog(gridConfigurations, ViewService);
      dialog.Owner = Owner;
      dialog.Title = Properties.Resources.GridViewFrameDialog_AddTitle;
      // GetUniqueViewFrameName derives the default name from the root's existing frames, so it
      // should not clash with a current frame name.
      var gridViewFrame = new GridViewFrameDO
      {
        Name = RootViewFrame.GetUniqueViewFrameName(Properties.Resources.Views_New_GridViewFrameName)
      };

      dialog.GridViewFrameDO = gridViewFrame;
      
      var cameraCache = CacheService.GetCache<ICameraCache>(SelectedServerId);
      dialog.CameraCollectionView = cameraCache.AccessibleCameras;
      var viewCache = CacheService.GetCache<IViewCache>(SelectedServerId);
      // The dialog gets a new collection filled with the root's current layout items, not the
      // cache's own LayoutItems collection.
      var viewsCollection = new LayoutItemsCollection();
      foreach (var item in viewCache.ViewRoot.LayoutItems)
      {
        viewsCollection.Add(item);
      }
      dialog.ViewsCollectionView = viewsCollection;

      // The currently selected server is passed so the dialog's selector starts on it.
      var serverSelectionControlParameters = new ServerSelectionControlParameters(SelectedServerId, false);
      dialog.ServerSelectionViewModel = serverSelectionViewModelProvider(serverSelectionControlParameters);
      // The name is edited through dialog.ViewName rather than directly on the frame object.
      dialog.ViewName = gridViewFrame.Name;

      if (dialog.ShowDialog() == true)
      {
        // Copies the edited name back before conversion. Without this, the DTO would keep the
        // default name.
        dialog.GridViewFrameDO.Name = dialog.ViewName;
        ViewFrameDto viewFrameDto = dialog.GridViewFrameDO.ConvertToDto();
        FolderViewFrameDto rootViewFrame = RootViewFrame.ConvertToDto();
        // Inserts at position LayoutItems.Count. For example, a root with 2 items gives position
        // 2, after the last item.
        ViewFrameDto addedViewFrameDTO = await LiveViewRemoteService.AddViewFrameAsync(viewFrameDto,
                  rootViewFrame,
                  rootViewFrame.LayoutItems.Count,
                  SelectedServerId);
        // The new frame is shown only when the server returns an id.
        if (addedViewFrameDTO.Id.HasValue)
        {
          viewNavigationService.NavigateAfterFlush(addedViewFrameDTO.Id.Value);
        }
      }
    }

    #endregion Implementation
  }
}
