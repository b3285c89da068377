/*
 * Shared base for the dialog-driven add commands, supplying their enabling rule and the step that
 * stores a new view frame. CanExecute requires a folder, taken from the parameter or the options.
 * It also requires a server permission cache that allows view editing, plus edit access on the
 * folder. AddViewFrameAsync runs the conversion and the server call inside a progress display
 * owned by the host view model.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using Client.Views.Data;
using WindowsClientApi.Services.Views;
using Client.Common;

namespace Client.Views.Navigation.Commands
{
   public abstract class AddViewCommandBase : CommandBase
   {
      private readonly IProgressService progressService;
      protected AddViewCommandBase(CommandOptions commandOptions, IProgressService progressService, IViewCacheService viewCache, ICameraCacheService cameraCache, IViewFacade viewFacade, IViewService viewService, ICacheService cacheService) :
         base(commandOptions, viewCache, cameraCache, viewFacade, viewService, cacheService)
      {
         this.progressService = progressService;
      }

      public override bool CanExecute(object parameter)
      {
         var parentViewFrame = parameter as FolderViewFrame ?? Parent;
         return base.CanExecute(parameter) && parentViewFrame is not null && CanAddView(parentViewFrame);
      }

      protected async Task AddViewFrameAsync(ViewFrame viewFrame, FolderViewFrame parent)
      {
         // The folder's Id is the target passed to AddToFolderAsync, so a null folder or a null Id
         // stops here with an error log.
         if (parent?.Id is null)
         {
            Log.Error("Parent must be a FolderViewFrame");
            return;
         }

         await progressService.ShowProgressAsync(HostViewModel, (model, ct) =>
         {
            model.Title = Resources.Views_AddingView_Title;
            model.Message = Resources.Views_AddingView;
            // Registers the message shown if the add fails with any Exception.
            model.AddErrorMessage<Exception>(Resources.Views_AddView_Failed);
            var convertedViewFrame = DtoConverter.Convert(viewFrame);
            return ViewFacade.AddToFolderAsync(convertedViewFrame, parent.Id.Value, ct);
         }).ConfigureAwait(true);
      }

      private bool CanAddView(FolderViewFrame parent)
      {
         IUserPermissionCache userPermissionCache;
         try
         {
            // GetCache is used without a null check, so a missing cache surfaces as an exception.
            // Exceptions passing IsNotFatal are logged and disable the command; any others
            // propagate.
            userPermissionCache = CacheService.GetCache<IUserPermissionCache>(parent.ServerId);
         }
         catch (Exception e) when (e.IsNotFatal())
         {
            Log.Error("No cache found on server {0}, {1}", parent.ServerId, e);
            return false;
         }

         return userPermissionCache.Permissions.CanEditViews && parent.HasEditAccess;
      }
   }
}
