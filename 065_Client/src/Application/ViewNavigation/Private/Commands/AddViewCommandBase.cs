using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.WorkspaceLiveView;
using Telvonex.UI.Mvvm;

namespace Client.Application.ViewNavigation.Private.Commands
{
  /// <summary>
  /// Represents a command that adds a view to the view root frame
  /// </summary>
  public abstract class AddViewCommandBase : CommandBase
  {
    #region Constructors

    /// <summary>
    /// Creates a new instance of the <see cref="AddViewCommandBase"/> class with the specified parameters.
    /// </summary>    
    /// <param name="commandOptions">Command options</param>
    /// <param name="serverSelectionService">Dependency injection</param>
    /// <param name="cacheService">Dependency injection</param>        
    /// <param name="liveViewRemoteService">Dependency injection</param>
    /// <param name="viewService">Dependency injection.</param>
    protected AddViewCommandBase(CommandOptions commandOptions, IServerSelectionService serverSelectionService, ICacheService cacheService,
                                 ILiveViewRemoteService liveViewRemoteService, IViewService viewService)
      : base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService)
    {
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Gets the root frame of a view layout
    /// </summary>        
    protected ViewRootDO RootViewFrame => CacheService.GetCache<IViewCache>(SelectedServerId).ViewRoot;

    #endregion Properties

    #region Base overrides

    /// <summary>
    /// Determines if the command can execute
    /// </summary>    
    public override bool CanExecute(object parameter)
    {
      // Both the base check and the view permission check must pass; the base is consulted first.
      return base.CanExecute(parameter) && CanAddView();
    }

    #endregion Base overrides

    #region Implementation

    /// <summary>
    /// Evaluated on every requery, so it reads the server selection and permission cache fresh each
    /// time rather than caching a result.
    /// </summary>
    private bool CanAddView()
    {
      // With no server selected there is no cache to ask, so the check stops before fetching the
      // permission cache.
      if (SelectedServerId == ServerId.Empty)
      {        
        return false;
      }
      var userInformationCache = CacheService.GetCache<IUserPermissionCache>(SelectedServerId);
      // Adding a view needs the edit views permission on the selected server.
      if (!userInformationCache.Permissions.CanEditViews)
      {
        return false;
      }
      return true;
    }
    #endregion Implementation
  }
}
