/*
 * Adds a camera view frame to a view folder in one of two ways. When Execute receives a
 * CameraModel, the frame is built straight from that camera and added under the folder from the
 * command options. Otherwise the parameter is treated as a folder, falling back to the options
 * folder, and a dialog listing the accessible cameras lets the user pick one. Both paths hand the
 * new frame to AddViewFrameAsync in the base class and then return keyboard focus to the owner
 * window.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.ViewSettings;
using Client.Views.Data;
using WindowsClientApi.Services.Views;
using WindowsClientApi.Services.Views.ViewFrame;
using Client.Properties;
using Client.Common;
using Client.Common.Cache;

namespace Client.Views.Navigation.Commands
{
   public class AddCameraViewCommand : AddViewCommandBase
   {
      /// <summary>
      /// Called once per dialog to build its view model from the list of cameras to offer.
      /// </summary>
      private readonly Func<ObservableCollection<CameraModel>, AddCameraViewFrameDialogViewModel> viewModelProvider;
      public AddCameraViewCommand(CommandOptions commandOptions, IProgressService progressService, IViewCacheService viewCache, ICameraCacheService cameraCache, IViewFacade viewFacade, IViewService viewService, ICacheService cacheService, Func<ObservableCollection<CameraModel>, AddCameraViewFrameDialogViewModel> viewModelProvider) :
         base(commandOptions, progressService, viewCache, cameraCache, viewFacade, viewService, cacheService)
      {
         this.viewModelProvider = viewModelProvider;
      }

      public override void Execute(object parameter)
      {
         // A CameraModel parameter selects the direct path. Anything else, including null, goes to
         // the dialog path, where a non-folder parameter becomes null and the options folder is
         // used. For a CameraModel, the inherited CanExecute also checks permissions against the
         // options folder.
         var camera = parameter as CameraModel;
         if (camera is null)
         {
            ExecuteAsync(parameter as FolderViewFrame).FailOnFaulted();
            return;
         }

         ExecuteAsync(camera).FailOnFaulted();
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
         Log.Info("ControlEvent - Add camera view");

         // Copies the cache's accessible cameras into a new collection for the dialog.
         var availableCameras = new ObservableCollection<CameraModel>(CameraCache.AccessibleCameras);
         var viewModel = viewModelProvider(availableCameras);

         var dialogResult = ViewService.ShowDialog<AddCameraViewFrameDialog>(Owner, viewModel);
         // ShowDialog returns a nullable bool. Only true adds a frame; false or null skips
         // straight to restoring focus.
         if (dialogResult == true)
         {
            var viewFrame = new CameraViewFrame(parentViewFrame.ServerId)
            {
               Camera = viewModel.SelectedCamera,
               Name = viewModel.SelectedCamera.Name,
               HasAccess = true,
               HasEditAccess = true
            };
            // Resuming on the captured UI context keeps the focus calls below on the dispatcher
            // thread.
            await AddViewFrameAsync(viewFrame, parentViewFrame).ConfigureAwait(true);
         }

         // Closing a view/context menu leave the views in a state where neither window nor parents get/remember focus.
         Keyboard.Focus(Owner);
         Owner.Focus();
      }

      private async Task ExecuteAsync(CameraModel camera)
      {
         PageTelemetry.CommandExecuted(this);
         Log.Info("ControlEvent - Add camera view from camera tab");

         var viewFrame = new CameraViewFrame(null, null, camera.ServerId)
         {
            Camera = camera,
            Name = camera.Name,
            HasAccess = true,
            HasEditAccess = true
         };
         // The camera path always targets the options folder. If that folder is null or has no Id,
         // AddViewFrameAsync logs an error and adds nothing.
         await AddViewFrameAsync(viewFrame, Parent).ConfigureAwait(true);

         // Closing a view/context menu leave the views in a state where neither window nor parents get/remember focus.
         Keyboard.Focus(Owner);
         Owner.Focus();
      }
   }
}
