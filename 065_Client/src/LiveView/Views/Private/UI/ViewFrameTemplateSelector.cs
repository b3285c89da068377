/*
 * Picks the WPF data template for a live-view frame item by testing the type of the view-frame
 * data behind its view model and looking up a resource with a matching key. The view model's own
 * type is tested first, so a no-access view model always gets the no-access template, whatever
 * data it holds. Anything without a view model or view-frame data gets "NullDataTemplate".
 * Template keys do not always follow the type names, so a change on either side must keep them in
 * step.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.LiveView.Views.Private.UI
{
	// the view frames of Client.LiveView.Views.Data (Private.Data, nearer, would be taken for them)
	using Data = Client.LiveView.Views.Data;

	public class ViewFrameTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// The direct cast throws if the container is not a FrameworkElement; FindResource
			// searches upward from this element and throws if no resource has the key.
			var containerElement = (FrameworkElement)container;
			// Any item that is not this view model type becomes null here, which leads to the
			// "NullDataTemplate" branch below.
			var viewFrameViewModel = item as Views.UI.ViewFrameViewModel;
			Data.ViewFrame viewFrame = null;

			if (viewFrameViewModel != null && viewFrameViewModel.ViewFrame != null)
			{
				viewFrame = viewFrameViewModel.ViewFrame;
			}

			DataTemplate dataTemplate = null;

			// Tested on the view model rather than on the frame data, and before the null check,
			// so it wins even when a frame is present.
			if (viewFrameViewModel is NoAccessViewFrameViewModel)
			{
				dataTemplate = (DataTemplate)containerElement.FindResource("NoAccessViewFrame");
			}
			else if (viewFrame == null)
			{
				dataTemplate = (DataTemplate)containerElement.FindResource("NullDataTemplate");
			}
			else if (viewFrame is Data.CameraViewFrame)
			{
				dataTemplate = (DataTemplate)containerElement.FindResource("CameraViewFrame");
			}
			else if (viewFrame is Data.GridViewFrame)
			{
				dataTemplate = (DataTemplate)containerElement.FindResource("GridViewFrame");
			}
			else if (viewFrame is Data.PlaybackViewFrame)
			{
				dataTemplate = (DataTemplate)containerElement.FindResource("PlaybackViewFrame");
			}
			else if (viewFrame is Data.HotspotViewFrame)
			{
				dataTemplate = (DataTemplate)containerElement.FindResource("HotspotViewFrame");
			}
			else if (viewFrame is Data.SequenceViewFrame)
			{
				// Sequence frames are shown with the resource keyed "SalvoViewFrame", not a key
				// named after the type.
				dataTemplate = (DataTemplate)containerElement.FindResource("SalvoViewFrame");
			}
			else if (viewFrame is Data.MapViewFrame)
			{
				dataTemplate = (DataTemplate)containerElement.FindResource("MapViewFrame");
			}
			else if (viewFrame is Data.WebpageViewFrame)
			{
				dataTemplate = (DataTemplate)containerElement.FindResource("WebpageViewFrame");
			}
			else if (viewFrame is Data.AuxDeviceViewFrame)
			{
				// Aux-device frames, and group frames below, are given the empty template, so
				// nothing is drawn for them outside a map.
				dataTemplate = (DataTemplate)containerElement.FindResource("NullDataTemplate");
			}
			else if (viewFrame is Data.GroupViewFrame)
			{
				dataTemplate = (DataTemplate)containerElement.FindResource("NullDataTemplate");
			}
			else
			{
				// Reports an unmatched frame type through Asserter.Requires with a false
				// condition; if execution continues past it, "GenericViewFrame" is used as the
				// fallback template.
				Telvonex.Core.Contracts.Asserter.Requires(false, "No data template found for view frame.");
				dataTemplate = (DataTemplate)containerElement.FindResource("GenericViewFrame");
			}

			return dataTemplate;
		}
	}
}
