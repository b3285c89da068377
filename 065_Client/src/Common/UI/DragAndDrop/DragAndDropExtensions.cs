/*
 * Helpers for the drop side of drag and drop: a test for when mouse movement should start a drag,
 * and typed readers that take a payload out of a DragEventArgs. Each payload is looked up under
 * the full name of the requested type, which is the key DragAndDropService stores it under. A
 * reader therefore succeeds only when its type matches the one used at drag start, for example
 * IReadOnlyList<ViewBase>.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Client.Common.Cameras.Data;
using Client.Tabs;
using Client.Views;
using Client.Views.Map;
using Client.Views.Tab.Navigation;

namespace Client.Common.UI.DragAndDrop;

public static class DragAndDropExtensions
{
	/// <summary>
	/// Either telvonex reaching the system threshold is enough to start a drag.
	/// </summary>
	public static bool IsMovementBigEnough(Point initialMousePoint, Point mousePoint)
	{
		var horizontal = SystemParameters.MinimumHorizontalDragDistance;
		var vertical = SystemParameters.MinimumVerticalDragDistance;
		// Uses >=, so reaching the minimum exactly counts: if the horizontal minimum is 4, a move
		// of 4 across and 0 down starts a drag.
		return Math.Abs(mousePoint.X - initialMousePoint.X) >= horizontal ||
			Math.Abs(mousePoint.Y - initialMousePoint.Y) >= vertical;
	}

	public static bool TryGetData<T>(this DragEventArgs e, out T data)
	{
		// A type with no full name, or stored data that is missing or of another type, gives false
		// with data set to default.
		var format = typeof(T).FullName;
		if (!string.IsNullOrWhiteSpace(format) && e.Data.GetData(format) is T value)
		{
			data = value;
			return true;
		}

		data = default;
		return false;
	}

	public static bool TryGetNavigationItems(this DragEventArgs e, out IReadOnlyList<NavigationItem> items)
	{
		return e.TryGetData(out items);
	}

	public static bool TryGetViews(this DragEventArgs e, out IReadOnlyList<ViewBase> views)
	{
		return e.TryGetData(out views);
	}

	public static bool TryGetMapItems(this DragEventArgs e, out IReadOnlyList<MapItemViewBase> views)
	{
		return e.TryGetData(out views);
	}

	public static bool TryGetCameras(this DragEventArgs e, out IReadOnlyList<CameraModel> cameras)
	{
		return e.TryGetData(out cameras);
	}

	public static bool TryGetTab(this DragEventArgs e, out ITabViewModel tab)
	{
		return e.TryGetData(out tab);
	}
}
