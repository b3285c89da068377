/*
 * Single-instance service that answers questions about view frame view models. It saves a frame by
 * mapping it with Convert.To to a layout item and handing that item to the view frame service,
 * either as an update or as a new view. Server id and database checks read the frame's layout
 * item.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using WindowsClientApi.Video;
using Client.LiveView.Views.UI;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;

namespace Client.LiveView.Views.Private.UI
{
	[SingleInstance]
	public class ViewFrameViewModelService : IViewFrameViewModelService
	{
		private readonly IViewFrameService viewFrameService;

		public ViewFrameViewModelService(IViewFrameService viewFrameService)
		{
			this.viewFrameService = viewFrameService;
		}

		public IViewFrameViewModel GetTopLevelViewFrameViewModel(IViewFrameViewModel viewFrameViewModel)
		{
			IViewFrameViewModel result = viewFrameViewModel;

			// Follows ParentViewModel links until it reaches a frame with no parent. A frame with
			// no parent is returned as is, and a null argument throws on the first property
			// access.
			while (result.HasParentViewModel)
			{
				result = result.ParentViewModel;
			}

			return result;
		}

		public void Save(IViewFrameViewModel viewFrameViewModel)
		{
			LayoutItemDO layoutItem = Convert.To(viewFrameViewModel);

			viewFrameService.Save(layoutItem);
		}

		public void SaveAsNewView(IViewFrameViewModel viewFrameViewModel)
		{
			LayoutItemDO layoutItem = Convert.To(viewFrameViewModel);

			viewFrameService.SaveAsNewView(layoutItem);
		}

		public bool IsGridOrCameraView(IViewFrameViewModel viewFrameViewModel)
		{
			// Uses type checks, so subclasses of either frame type also count.
			return viewFrameViewModel is GridViewFrameViewModel ||
				   viewFrameViewModel is CameraViewFrameViewModel;
		}

		public bool IsSavedInDatabase(IViewFrameViewModel viewFrameViewModel)
		{
			return viewFrameService.IsSavedInDatabase(viewFrameViewModel.LayoutItem);
		}

		public ServerId GetServerId(IViewFrameViewModel viewFrameViewModel)
		{
			// LayoutItem is read only when a model exists. Otherwise ServerId.Empty is returned.
			if (viewFrameViewModel.HasModel)
			{
				return viewFrameViewModel.LayoutItem.ServerId;
			}

			return ServerId.Empty;
		}
	}
}
