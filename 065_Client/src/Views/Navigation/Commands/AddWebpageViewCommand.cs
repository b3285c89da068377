/*
 * Adds a webpage view frame to a view folder through a dialog. The folder is the parameter when it
 * is a FolderViewFrame, otherwise the command options folder. A draft frame named through that
 * folder's GetUniqueViewFrameName is created first and handed to the dialog for editing. Only a
 * confirmed dialog leads to the access flags being set and AddViewFrameAsync being called.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Configuration.Cameras.ViewSettings;
using Client.Properties;
using Client.Views.Data;
using WindowsClientApi.Services.Views;
using Client.Common;

namespace Client.Views.Navigation.Commands
{
   public class AddWebpageViewCommand : AddViewCommandBase
   {
      public AddWebpageViewCommand(CommandOptions commandOptions, IProgressService progressService, IViewCacheService viewCache, ICameraCacheService cameraCache, IViewFacade viewFacade, IViewService viewService, ICacheService cacheService) :
         base(commandOptions, progressService, viewCache, cameraCache, viewFacade, viewService, cacheService)
      {
      }

      public override void Execute(object parameter)
      {
         ExecuteAsync(parameter as FolderViewFrame).FailOnFaulted();
      }

      private async Task ExecuteAsync(FolderViewFrame parent)
      {
         PageTelemetry.CommandExecuted(this);

         var parentViewFrame = parent ?? Parent;
         if (parentViewFrame is null)
         {
            Log.Error("Parent cannot be null");
            return;
         }

         Log.Info("ControlEvent - Add webpage view");

         var viewFrame = new WebpageViewFrame(null, null, parentViewFrame.ServerId)
         {
            Name = parentViewFrame.GetUniqueViewFrameName(Resources.Views_New_WebpageViewFrameName)
         };
         // The dialog is created directly with the owner window set, rather than shown through
         // ViewService.
         var dialog = new WebpageViewFrameDialog { Owner = Owner, Title = Resources.WebpageViewFrameDialog_AddTitle, WebpageViewFrame = viewFrame };
         var dialogResult = dialog.ShowDialog();

         if (dialogResult == true)
         {
            // The frame read back from the dialog is the one that gets added, so whatever the
            // dialog holds after editing is what is stored.
            dialog.WebpageViewFrame.HasAccess = true;
            dialog.WebpageViewFrame.HasEditAccess = true;
            await AddViewFrameAsync(dialog.WebpageViewFrame, parentViewFrame).ConfigureAwait(true);
         }
      }
   }
}
