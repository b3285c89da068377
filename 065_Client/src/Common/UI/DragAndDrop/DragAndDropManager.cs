/*
 * Wraps WPF drag and drop so a payload is stored under the full name of its static type and read
 * back with that same type. A sender calls a DoDragDrop helper, which raises DragDropStarting,
 * runs the WPF drag, then raises DragDropCompleted with the key. A drop target calls the matching
 * TryGet helper. Sender and receiver must use the exact same type argument: data sent as an
 * IReadOnlyList of a model is not found when asked for as an array or as a single item.
 */
using Client.Common.Cameras.Data;
using Client.Management.Common.Devices;
using Client.Tabs;
using Client.Views;
using Client.Views.Data;
using Client.Views.Map;
using Client.Views.Tab.Navigation;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Client.Common.UI.DragAndDrop;

public static class DragAndDropManager
{
    /// <summary>
    /// True once the pointer has moved the system drag distance along either telvonex; moving below
    /// both thresholds does not start a drag.
    /// </summary>
    public static bool IsMovementBigEnough(this Point initialMousePoint, Point mousePoint)
    {
        double horizontalMinimum = SystemParameters.MinimumHorizontalDragDistance;
        double verticalMinimum = SystemParameters.MinimumVerticalDragDistance;
        // Either axis is enough: with both minimums at 4, a move of (4, 0) starts a drag while (3,
        // 3) does not.
        return ((Math.Abs(mousePoint.X - initialMousePoint.X) >= horizontalMinimum) || (Math.Abs(mousePoint.Y - initialMousePoint.Y) >= verticalMinimum));
    }

    public static void DoDragDrop<T>(T value, DependencyObject source, DragDropEffects effects)
    {
        DataObject dataObject = new();
        // The key comes from T, not from the runtime type of value, so an array passed as
        // IReadOnlyList is stored under the IReadOnlyList name.
        string? key = typeof(T).FullName;
        if (string.IsNullOrWhiteSpace(key))
        {
            return;
        }
        dataObject.SetData(key, value);
        DragDropStarting?.Invoke(source, EventArgs.Empty);
        // WPF's DoDragDrop returns only when the drag ends, so DragDropCompleted fires after the
        // drop, whatever effect the target chose.
        DragDrop.DoDragDrop(source, dataObject, effects);
        DragDropCompleted?.Invoke(source, new AfterDragDropEventArgs(key));
    }

    public static event EventHandler? DragDropStarting;

    public static event EventHandler<AfterDragDropEventArgs>? DragDropCompleted;

    public static bool TryGetData<T>(this DragEventArgs e, out T data)
    {
        string? key = typeof(T).FullName;
        if (string.IsNullOrWhiteSpace(key))
        {
            data = default!;
            return false;
        }

        // A missing format yields null, which fails the type test, so absent and mismatched data
        // both return false with data set to default.
        if (e.Data.GetData(key) is T dataValue)
        {
            data = dataValue;
            return true;
        }

        data = default!;
        return false;
    }

    public static void DoDragDropNavigationItems(IReadOnlyList<NavigationItem> items, DependencyObject source, DragDropEffects effects)
    {
        DoDragDrop(items, source, effects);
    }

    public static void DoDragDropViews(IReadOnlyList<ViewBase> views, DependencyObject source, DragDropEffects effects)
    {
        DoDragDrop(views, source, effects);
    }

    public static void DoDragDropMapItem(IReadOnlyList<MapItemViewBase> views, DependencyObject source, DragDropEffects effects)
    {
        DoDragDrop(views, source, effects);
    }

    public static void DoDragDropCameras(IReadOnlyList<CameraModel> cameras, DependencyObject source, DragDropEffects effects)
    {
        DoDragDrop(cameras, source, effects);
    }

    public static void DoDragDropDevices(IReadOnlyList<DeviceModel> devices, DependencyObject source, DragDropEffects effects)
    {
        DoDragDrop(devices, source, effects);
    }

    /// <summary>
    /// One device travels as a list of one, so a drop target reads one or many the same way.
    /// </summary>
    public static void DoDragDropDevice(DeviceModel device, DependencyObject source, DragDropEffects effects)
    {
        DoDragDropDevices(new[] { device }, source, effects);
    }

    public static void DoDragDropViewFrames(IReadOnlyList<ViewFrame> viewFrames, DependencyObject source, DragDropEffects effects)
    {
        DoDragDrop(viewFrames, source, effects);
    }

    /// <summary>
    /// One view frame travels as a list of one, so a drop target reads one or many the same way.
    /// </summary>
    public static void DoDragDropViewFrame(ViewFrame viewFrame, DependencyObject source, DragDropEffects effects)
    {
        DoDragDropViewFrames(new[] { viewFrame }, source, effects);
    }

    public static void DoDragDropTab(ITabViewModel tab, DependencyObject source, DragDropEffects effects)
    {
        DoDragDrop(tab, source, effects);
    }

    public static bool TryGetNavigationItems(this DragEventArgs e, out IReadOnlyList<NavigationItem> items)
    {
        return e.TryGetData(out items!);
    }

    public static bool TryGetViews(this DragEventArgs e, out IReadOnlyList<ViewBase> views)
    {
        return e.TryGetData(out views!);
    }

    public static bool TryGetMapItems(this DragEventArgs e, out IReadOnlyList<MapItemViewBase> views)
    {
        return e.TryGetData(out views!);
    }

    public static bool TryGetCameras(this DragEventArgs e, out IReadOnlyList<CameraModel> cameras)
    {
        return e.TryGetData(out cameras!);
    }

    /// <summary>
    /// Tabs are sent and read as ITabViewModel, so a drop target must ask for that interface rather
    /// than a concrete tab type.
    /// </summary>
    public static bool TryGetTab(this DragEventArgs e, out ITabViewModel tab)
    {
        return e.TryGetData(out tab!);
    }
}
