/*
 * Lets the user define a new webpage view frame and appends it to the selected server's root view
 * frame. A new frame with a unique default name is edited in a modal dialog. On confirmation, the
 * frame and the root are converted to DTOs and sent to the remote service. The command then
 * navigates to the new frame if the server returned its id.
 */
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.Cameras.Process;
using Client.Configuration.Cameras.ViewSettings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.WorkspaceLiveView;
using Client.Properties;
using WindowsClientApi.Video.LiveViewLayout;

namespace Client.Application.ViewNavigation.Private.Commands
{
	public class AddWebpageViewCommand : AddViewCommandBase
	{
		private readonly IViewNavigationService viewNavigationService;

		public AddWebpageViewCommand(
			CommandOptions commandOptions,
			IServerSelectionService serverSelectionService,
			ICacheService cacheService,
			ILiveViewRemoteService liveViewRemoteService,
			IViewService viewService,
			IViewNavigationService viewNavigationService) : base(
			commandOptions,
			serverSelectionService,
			cacheService,
			liveViewRemoteService,
			viewService)
		{
			this.viewNavigationService = viewNavigationService;
		}

		public override void Execute(object parameter)
		{
			// Starts the async flow without awaiting it; the task is handed to FailOnFaulted and
			// Execute returns at once.
			ExecuteAsync().FailOnFaulted();
		}

		private async Task ExecuteAsync()
		{
			Log.Info("ControlEvent - Add webpage view");
			WebpageViewFrameDO webpageViewFrameDO = new WebpageViewFrameDO();
			// The name is set before the dialog opens, so the user starts from a unique default
			// they can change.
			webpageViewFrameDO.Name = RootViewFrame.GetUniqueViewFrameName(Properties.Resources.Views_New_WebpageViewFrameName);

			var webpageViewFrameDialog = new WebpageViewFrameDialog();
			webpageViewFrameDialog.Owner = Owner;
			webpageViewFrameDialog.Title = Properties.Resources.WebpageViewFrameDialog_AddTitle;
			webpageViewFrameDialog.WebpageViewFrame = webpageViewFrameDO;

			// Any result other than true (false or null) cancels, and nothing is converted or
			// sent.
			if (webpageViewFrameDialog.ShowDialog() != true)
			{
				return;
			}
			ViewFrameDto dtoViewFrame = DtoDOConverter.ConvertToDto(webpageViewFrameDialog.WebpageViewFrame);
			FolderViewFrameDto dtoParent = DtoDOConverter.ConvertToDto(RootViewFrame);
			// Passing the parent's LayoutItems count as the index appends the frame after all
			// existing items; with 5 items it lands at index 5.
			ViewFrameDto viewFrameDto = await LiveViewRemoteService.AddViewFrameAsync(dtoViewFrame, dtoParent, dtoParent.LayoutItems.Count/*Add to the end*/, SelectedServerId);
			// A null id skips navigation, leaving the current view in place.
			if (viewFrameDto.Id != null)
			{
				viewNavigationService.NavigateAfterFlush(viewFrameDto.Id.Value);
			}
		}
	}
}
