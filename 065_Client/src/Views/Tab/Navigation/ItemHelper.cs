/*
 * Builds navigation trees from layout data. The CreateChild overloads for a camera, a device or a
 * bare view frame each wrap their input in a ViewGroupLayoutItem and pass it to the LayoutItem
 * overload. That overload creates a NavigationItem under the given parent and recurses into the
 * layout items of a FolderViewFrame, producing a whole subtree in one call. CreateRootLayoutItem
 * supplies the layout item for a group root, which NavigationTreeChanger passes to CreateChild.
 * The class holds no state.
 */
using System;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Management.Common.Devices;
using Client.Views.Data;
using Client.Views.Tab.Private;

namespace Client.Views.Tab.Navigation
{
    internal static class ItemHelper
    {
        /// <summary>
        /// The name goes on the RootViewFrame, the index becomes LayoutIndex, and both the frame
        /// and the layout item carry the same serverId.
        /// </summary>
        public static RootLayoutItem CreateRootLayoutItem(string name, string telemetryName, ServerId serverId, int index)
        {
            var viewFrame = new RootViewFrame(null, null, serverId, telemetryName)
            {
                Name = name,
            };

            return new RootLayoutItem(
                null,
                null,
                serverId)
            {
                LayoutIndex = index,
                ViewFrame = viewFrame
            };
        }

        public static NavigationItem CreateChild(CameraModel camera, NavigationItem parent, string sortProperty, ICameraToolTipViewModel toolTip = null)
        {
            return CreateChild(CreateCameraLayoutItem(camera), parent, sortProperty, null, toolTip);
        }

        public static NavigationItem CreateChild(DeviceModel device, NavigationItem parent, string sortProperty, object toolTip = null)
        {
            return CreateChild(CreateDeviceLayoutItem(device), parent, sortProperty, null, toolTip);
        }

        public static NavigationItem CreateChild(ViewFrame frame, NavigationItem parent, string sortProperty, object toolTip = null)
        {
            return CreateChild(new ViewGroupLayoutItem(frame, 0), parent, sortProperty, null, toolTip);
        }

        public static NavigationItem CreateChild(LayoutItem layoutItem, NavigationItem parent, string sortProperty, Func<LayoutItem, bool> filter = null, object toolTip = null)
        {
            // Owner is copied from the parent, so a subtree shares its parent's owner unless a
            // caller overwrites it afterwards; parent must not be null.
            var item = new NavigationItem(layoutItem, parent.Owner, sortProperty) 
            { 
                Parent = parent, 
                ToolTip = toolTip 
            };

            // Only folder frames have children; any other frame yields a leaf.
            if (layoutItem.ViewFrame is not FolderViewFrame viewFrame)
            {
                return item;
            }

            // Entries without a ViewFrame are dropped, as are those the filter rejects; a rejected
            // folder's descendants are never visited.
            LayoutItem[] children = viewFrame.LayoutItems.Where(l => l.ViewFrame != null && (filter == null || filter(l))).ToArray();

            foreach (LayoutItem child in children)
            {
                // The same sortProperty, filter and toolTip pass down, so every descendant shares
                // one tooltip object.
                item.Children.Add(CreateChild(child, item, sortProperty, filter, toolTip));
            }

            return item;
        }

        public static ViewGroupLayoutItem CreateCameraLayoutItem(CameraModel camera)
        {
            // The frame takes its name from the camera, and the layout item reads ServerId back
            // from the frame.
            var cameraViewFrame = new CameraViewFrame(camera.ServerId) { Camera = camera, Name = camera.Name };

            return new ViewGroupLayoutItem(
                null,
                null,
                cameraViewFrame.ServerId)
            {
                ViewFrame = cameraViewFrame,
                LayoutIndex = 0
            };
        }

        public static ViewGroupLayoutItem CreateDeviceLayoutItem(DeviceModel device)
        {
            // Same shape as the camera case, with a DeviceViewFrame named after the device.
            var deviceViewFrame = new DeviceViewFrame(null, null, device.ServerId) { Device = device, Name = device.Name };

            return new ViewGroupLayoutItem(
                null,
                null,
                deviceViewFrame.ServerId)
            {
                ViewFrame = deviceViewFrame,
                LayoutIndex = 0
            };
        }
    }
}
