/*
 * View model for webpage frames that seeds LastUri from the frame's configured address at
 * construction. A malformed address is logged and leaves LastUri unset. The value is stored
 * through the base class's Property helper.
 */
using System;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.LiveView.Settings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.Views.Settings;

namespace Client.LiveView.Views.Private.UI
{
	public class WebpageViewFrameViewModel : ViewFrameViewModel
	{
		public WebpageViewFrameViewModel(LayoutItem layoutItem, IViewFrameViewModel parentViewModel, IViewPageViewModel viewPageViewModel, IViewFrameViewModelProvider viewFrameViewModelProvider, ILiveViewUserSettings liveViewUserSettings)
			: base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider, liveViewUserSettings)
		{
			// The layout item must hold a WebpageViewFrame, or this cast throws.
			var webPageViewFrame = (WebpageViewFrame) layoutItem.ViewFrame;
			//Initialize LastUri with the value of webPageViewFrame.Uri.
			try
			{
				LastUri = new Uri(webPageViewFrame.Uri);
			}
			catch (UriFormatException ex)
			{
				Log.Warn("Specified WebPageViewFrameDO contains a malformed uri {0}", ex);
			}
		}

		public Uri LastUri
		{
			get => Property(() => LastUri);
			set => Property(() => LastUri, value);
		}
	}
}
