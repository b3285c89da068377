/*
 * Starts drag operations for each kind of payload the client moves. Every public method goes
 * through one generic DoDragDrop, which wraps the value in a DataObject keyed by the type's full
 * name, the key DragAndDropExtensions reads on drop. Around the blocking drag call it opens a
 * coordinator session, so registered participants are told a drag has begun and are ended once it
 * finishes or throws.
 */
using System.Collections.Generic;
using System.Windows;
using Telvonex.Core.DependencyInjection;
using Client.Common.Cameras.Data;
using Client.Tabs;
using Client.Views;
using Client.Views.Map;
using Client.Views.Tab.Navigation;

namespace Client.Common.UI.DragAndDrop.Private;

[SingleInstance]
internal class DragAndDropService : IDragAndDropService
{
	private readonly IDragSessionCoordinator dragSessionCoordinator;
	private readonly IDragOperation dragOperation;

	public DragAndDropService(IDragSessionCoordinator dragSessionCoordinator, IDragOperation dragOperation)
	{
		this.dragSessionCoordinator = dragSessionCoordinator;
		this.dragOperation = dragOperation;
	}

	public void DoDragDropNavigationItems(IReadOnlyList<NavigationItem> items, DependencyObject source, DragDropEffects effects)
	{
		DoDragDrop(items, source, effects);
	}

	public void DoDragDropViews(IReadOnlyList<ViewBase> views, DependencyObject source, DragDropEffects effects)
	{
		DoDragDrop(views, source, effects);
	}

	public void DoDragDropMapItem(IReadOnlyList<MapItemViewBase> views, DependencyObject source, DragDropEffects effects)
	{
		DoDragDrop(views, source, effects);
	}

	public void DoDragDropCameras(IReadOnlyList<CameraModel> cameras, DependencyObject source, DragDropEffects effects)
	{
		DoDragDrop(cameras, source, effects);
	}

	public void DoDragDropTab(ITabViewModel tab, DependencyObject source, DragDropEffects effects)
	{
		DoDragDrop(tab, source, effects);
	}

	/// <summary>
	/// T is the declared parameter type, not the runtime type, so a List passed as
	/// IReadOnlyList&lt;ViewBase&gt; is stored under the IReadOnlyList name.
	/// </summary>
	private void DoDragDrop<T>(T value, DependencyObject source, DragDropEffects effects)
	{
		var format = typeof(T).FullName;
		// With no format name the payload could not be read back, so no drag starts and no session
		// opens.
		if (string.IsNullOrWhiteSpace(format))
		{
			return;
		}

		var data = new DataObject();
		data.SetData(format, value!);
		// The using declaration disposes the session when the method exits, after the drag returns
		// or throws.
		using var session = dragSessionCoordinator.BeginSession();
		dragOperation.Execute(source, data, effects);
	}
}
