/*
 * Lets the user define a new salvo view frame and adds it to the selected server's root view
 * frame. A modal dialog is filled with a new frame under a unique default name, the server's
 * accessible cameras, a fresh list of its view layout items and a server selection view model. If
 * the user confirms, the frame and the root are turned into DTOs and sent to the remote service to
 * be appended. The command then navigates to the new frame when the server returns its id.
 */
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.Cameras.Process;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Cameras.ViewSettings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.WorkspaceLiveView;
using Client.Properties;
using WindowsClientApi.Video.LiveViewLayout;
using Client.Common;

namespace Client.Application.ViewNavigation.Private.Commands
{
	public class AddSalvoViewCommand : AddViewCommandBase
	{
		private readonly IViewNavigationService viewNavigationService;
		/// <summary>
		/// Invoked like a function with the server selection parameters to build the view model
		/// that the dialog's server selection control uses.
		/// </summary>
		private readonly DialogServerSelectionViewModelProvider serverSelectionViewModelProvider;

		public AddSalvoViewCommand(
			CommandOptions commandOptions,
			IServerSelectionService serverSelectionService,
			ICacheService cacheService,
			ILiveViewRemoteService liveViewRemoteService,
			IViewService viewService,
			IViewNavigationService viewNavigationService,
			DialogServerSelectionViewModelProvider serverSelectionViewModelProvider) : base(
			commandOptions,
			serverSelectionService,
			cacheService,
			liveViewRemoteService,
			viewService)
		{
			this.viewNavigationService = viewNavigationService;
			this.serverSelectionViewModelProvider = serverSelectionViewModelProvider;
		}

		public override void Execute(object parameter)
		{
			// Starts the async flow and returns without awaiting it, so the call does not block;
			// the task goes to FailOnFaulted rather than back to the caller.
			ExecuteAsync().FailOnFaulted();
		}

		private async Task ExecuteAsync()
		{
			Log.Info("ControlEvent - Add salvo view");
			var viewSettingsDialog = new SalvoViewFrameDialog(ViewService);
			viewSettingsDialog.Owner = Owner;
			viewSettingsDialog.Title = Properties.Resources.SalvoViewFrameDialog_AddTitle;
			
			var salvoViewFrameDO = new SalvoViewFrameDO();
			// The localized default salvo name goes through the root frame's
			// GetUniqueViewFrameName before it becomes the new frame's suggested name.
			salvoViewFrameDO.Name = RootViewFrame.GetUniqueViewFrameName(Properties.Resources.Views_New_SalvoViewFrameName);
			viewSettingsDialog.SalvoViewFrameDO = salvoViewFrameDO;

			// Both caches are looked up by the currently selected server id, so the cameras and
			// views shown belong to that server.
			ICameraCache cameraCache = CacheService.GetCache<ICameraCache>(SelectedServerId);
			viewSettingsDialog.CameraCollectionView = cameraCache.AccessibleCameras;
			
			IViewCache viewCache = CacheService.GetCache<IViewCache>(SelectedServerId);
			// A new LayoutItemsCollection is filled item by item, so the dialog gets its own
			// collection object rather than the cache's ViewRoot list.
			LayoutItemsCollection viewsCollectionView = new LayoutItemsCollection();
			foreach (LayoutItemDO item in viewCache.ViewRoot.LayoutItems)
			{
				viewsCollectionView.Add(item);
			}
			viewSettingsDialog.ViewsCollectionView = viewsCollectionView;

			var args = new ServerSelectionControlParameters(SelectedServerId, false);
			viewSettingsDialog.ServerSelectionViewModel = serverSelectionViewModelProvider(args);

			// ShowDialog returns a nullable bool, so both false and null (cancelled or closed) end
			// the command before anything is sent to the server.
			if (viewSettingsDialog.ShowDialog() != true)
			{
				return;
			}

			ViewFrameDto dtoViewFrame = DtoDOConverter.ConvertToDto(viewSettingsDialog.SalvoViewFrameDO);
			FolderViewFrameDto dtoParent = DtoDOConverter.ConvertToDto(RootViewFrame);
			// The index is the parent's current LayoutItems count, which puts the frame after all
			// existing items; with 3 items it is inserted at index 3.
			ViewFrameDto viewFrameDto = await LiveViewRemoteService.AddViewFrameAsync(dtoViewFrame, dtoParent, dtoParent.LayoutItems.Count/*Add to the end*/, SelectedServerId);

			// Navigation happens only when the returned DTO has an id; with a null id the command
			// ends and the user stays on the current view.
			if ( viewFrameDto.Id != null )
			{
				viewNavigationService.NavigateAfterFlush(viewFrameDto.Id.Value);
			}
		}
	}
}
