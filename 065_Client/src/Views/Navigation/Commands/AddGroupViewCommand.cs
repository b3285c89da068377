/*
 * Adds a group view frame to a view folder after the user names it in a dialog. The folder is the
 * parameter if it is a FolderViewFrame, otherwise the one from the command options. The dialog is
 * pre-filled with a name derived from that folder. On confirmation, a new group frame carrying the
 * chosen name and full access flags is passed to AddViewFrameAsync. Focus goes back to the owner
 * window whether or not the dialog was confirmed.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Configuration.Cameras.ViewSettings;
using Client.Views.Data;
using WindowsClientApi.Services.Views;
using Client.Common;

namespace Client.Views.Navigation.Commands
{
   public class AddGroupViewCommand : AddViewCommandBase
   {
      /// <summary>
      /// Called once per execution to get the dialog view model.
      /// </summary>
      private readonly Func<IGroupViewFrameDialogViewModel> viewModelProvider;
      public AddGroupViewCommand(CommandOptions commandOptions, IProgressService progressService, IViewCacheService viewCache, ICameraCacheService cameraCache, IViewFacade viewFacade, IViewService viewService, ICacheService cacheService, Func<IGroupViewFrameDialogViewModel> viewModelProvider) :

         base(commandOptions, progressService, viewCache, cameraCache, viewFacade, viewService, cacheService)
      {
         this.viewModelProvider = viewModelProvider;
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

         Log.Info("ControlEvent - Add group view");

         var viewModel = viewModelProvider();
         // Pre-fills the name from the resource default through the parent's
         // GetUniqueViewFrameName.
         viewModel.GroupName = parentViewFrame.GetUniqueViewFrameName(Properties.Resources.Views_New_GroupViewFrameName);
         viewModel.Title = Properties.Resources.AddGroupViewCommand_Add_Group;

         var dialogResult = ViewService.ShowDialog<GroupViewFrameDialog>(Owner, viewModel);
         if (dialogResult == true)
         {
            var viewFrame = new GroupViewFrame(null, null, parentViewFrame.ServerId)
            {
               Name = viewModel.GroupName,
               HasAccess = true,
               HasEditAccess = true
            };
            // Awaiting without ConfigureAwait(false) still resumes on the UI context, which the
            // focus calls below depend on.
            await AddViewFrameAsync(viewFrame, parentViewFrame);
         }

         // Closing a view/context menu leave the views in a state where neither window nor parents get/remember focus.
         Keyboard.Focus(Owner);
         Owner.Focus();
      }
   }
}
