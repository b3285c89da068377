/*
 * Picks the camera management tag template for the DeviceTags flyout id and returns null for every
 * other id. The item must be a boxed FlyoutId for the cast to succeed.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.Flyout.Private.Themes.FlyoutItem
{
	public class FlyoutItemTemplateSelector : DataTemplateSelector
	{
		public DataTemplate LogSearchTemplate { get; set; }

		public DataTemplate CameraManagementTagTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			FlyoutId flyoutItem = (FlyoutId)item;

			if (flyoutItem == FlyoutId.DeviceTags)
			{
				return CameraManagementTagTemplate;
			}

			return null;
		}
	}
}
