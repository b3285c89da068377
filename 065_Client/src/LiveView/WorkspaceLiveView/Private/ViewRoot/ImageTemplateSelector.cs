/*
 * Picks the data template for a tree item by the exact runtime type of its view frame, looking the
 * template up by key in the container's resources. Types missing from the table, including
 * subclasses of the listed frames, get UnknownDataTemplate.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Client.LiveView.Views.Data;
using Client.LiveView.WorkspaceLiveView.ViewRoot;

namespace Client.LiveView.WorkspaceLiveView.Private.ViewRoot
{
	public class ImageTemplateSelector : DataTemplateSelector
	{
		private static readonly Dictionary<Type, string> DataTemplateNameDictionary
			= new Dictionary<Type, string>
			{
				{ typeof(CameraViewFrame), "CameraViewFrameDataTemplate" },
				{ typeof(GridViewFrame), "GridViewFrameDataTemplate" },
				{ typeof(SequenceViewFrame), "SalvoViewFrameDataTemplate" },
				{ typeof(MapViewFrame), "MapViewFrameDataTemplate" },
				{ typeof(WebpageViewFrame), "WebpageViewFrameDataTemplate" },
			};

		public override DataTemplate SelectTemplate(
			object item,
			DependencyObject container)
		{
			// Both casts throw InvalidCastException if the item or container has another type.
			var viewModel = (TreeViewItemViewModel)item;
			var frameworkElement = (FrameworkElement)container;

			var viewFrame = viewModel.ViewFrame;
			var type = viewFrame.GetType();

			// FindResource throws when the key cannot be resolved from the container's resources.
			return DataTemplateNameDictionary.ContainsKey(type)
				? (DataTemplate)frameworkElement.FindResource(DataTemplateNameDictionary[type])
				: (DataTemplate)frameworkElement.FindResource("UnknownDataTemplate");
		}
	}
}
