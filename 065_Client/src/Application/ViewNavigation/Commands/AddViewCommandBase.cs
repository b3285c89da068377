namespace Client.Application.ViewNavigation.Commands
{
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    using Client.Common.Cache;
    using Client.Configuration.Server.UserPermission;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.Process;
    using Client.LiveView.WorkspaceLiveView;

    using WindowsClientApi.Video.LiveViewLayout;

    /// <summary>
    /// Shared base for commands that add a view frame under the current folder and then open it.
    /// </summary>
    public abstract class AddViewCommandBase : CommandBase
    {
        protected AddViewCommandBase(
            CommandOptions commandOptions,
            IServerSelectionService serverSelectionService,
            ICacheService cacheService,
            ILiveViewRemoteService liveViewRemoteService,
            IViewService viewService,
            IViewNavigationService viewNavigationService) 
            : base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService)
        {
            this.ViewNavigationService = viewNavigationService;
        }

        protected IViewNavigationService ViewNavigationService { get; }

        /// <summary>
        /// Each read looks up the cache for whichever server is selected at that moment.
        /// </summary>
        protected RootViewFrame RootViewFrame
        {
            get
            {
                return this.CacheService.GetCache<IViewCache>(this.SelectedServerId).RootViewFrame;
            }
        }

        public override bool CanExecute(object parameter)
        {
            // Adding needs a selected server, view-edit permission, and edit access on the parent
            // folder.
            return base.CanExecute(parameter) && this.CanAddView();
        }

        protected async Task AddViewFrameAsync(ViewFrame viewFrame)
        {
            // This also rejects a parent that has not yet been given an id on the server.
            if (this.Parent?.Id == null)
            {
                Log.Error("Parent must be a FolderViewFrame");
                return;
            }

            var viewFrameDto = DtoDOConverter.ConvertToDto(viewFrame);
            var parentDto = DtoDOConverter.ConvertToDto(this.Parent) as FolderViewFrameDto;

            // The parent has to convert to a folder DTO, because the remote call takes a folder as
            // the container.
            Asserter.Requires(parentDto != null);  // Parent can never be a GroupViewFrame.
            Asserter.Requires(parentDto.Id != null); // Parent must have an ID.

            // Passing the current child count as the index appends the new frame at the end of the
            // folder.
            var addedView = await this.LiveViewRemoteService.AddViewFrameAsync(viewFrameDto, parentDto, this.Parent.LayoutItems.Count, this.Parent.ServerId);
            
            // Initialize the view workspace with the newly added view 
            // if it is a different view type than group view.
            if (!(addedView is GroupViewFrameDto) && addedView.Id != null)
            {
                this.ViewNavigationService.NavigateAfterFlush(addedView.Id.Value);
            }
        }

        private bool CanAddView()
        {
            // Without a selected server there is no permission cache to ask.
            if (this.SelectedServerId == ServerId.Empty)
            {
                // No server found for view
                return false;
            }

            var userPermissionCache = this.CacheService.GetCache<IUserPermissionCache>(this.SelectedServerId);
            if (!userPermissionCache.Permissions.CanEditViews)
            {
                // User doesn't have permissions to edit/add views.
                return false;
            }

            // With no parent, view-edit permission is enough here. Execute still refuses to act
            // without one.
            if (this.Parent != null)
            {
                // If there is a parent, need to check if edit access is allowed for the parent.
                return this.Parent.HasEditAccess;
            }

            // If there is no parent we can edit the view.
            return true;
        }
    }
}
