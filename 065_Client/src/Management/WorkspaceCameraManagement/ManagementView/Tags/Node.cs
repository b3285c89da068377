/*
 * Defines the tree element used by the tag views. Node holds a name, a list of DeviceTagDto
 * entries, observable child nodes and two flags, IsStatic and IsPartOfDeviceTags. DeviceTag
 * extends it as a composite that groups several DTOs under one name. DeviceTag matches its DTOs by
 * the ServerId and Id pair, never by reference, so a newer copy of the same tag still matches.
 * CustomNodeSelectedEventArgs carries a name together with a set of device ids.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceTags;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags
{
    public class CustomNodeSelectedEventArgs : EventArgs
    {
        public CustomNodeSelectedEventArgs(string name, IEnumerable<IdDto> deviceIds)
        {
            Name = name;
            DeviceIds = deviceIds;
        }

        public string Name { get; private set; }

        public IEnumerable<IdDto> DeviceIds { get; private set; }
    }

    public class DeviceTag : Node
    {
        public DeviceTag() { }

        /// <summary>
        /// Builds a composite from one DTO: the name is taken from it, the node is flagged as part
        /// of the device tags, and a null tag throws.
        /// </summary>
        public DeviceTag(DeviceTagDto tag)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            Name = tag.Name;
            IsPartOfDeviceTags = true;
            TagIds.Add(tag);
        }

        public bool Contains(DeviceTagDto deviceTag)
        {
            // Matches on the ServerId and Id pair, so a DTO with a newer Version but the same
            // identity is still found.
            return TagIds.Any(tag => tag.ServerId == deviceTag.ServerId && tag.Id == deviceTag.Id);
        }

        public void Remove(DeviceTagDto deviceTag)
        {
            // Only the first matching entry is removed, and a missing entry (-1) leaves the list
            // unchanged.
            int index = TagIds.IndexOf(tag => tag.ServerId == deviceTag.ServerId && tag.Id == deviceTag.Id);
            if (index != -1)
            {
                TagIds.RemoveAt(index);
            }
        }
    }

    public class Node : Notifier
    {
        public Node()
        {
            // Both collections are created here and have private setters, so callers never see
            // null.
            TagIds = new List<DeviceTagDto>();
            Children = new ObservableCollection<Node>();
        }

        public string Name
        {
            get { return Property(() => Name); }
            set { Property(() => Name, value); }
        }

        public IList<DeviceTagDto> TagIds { get; private set; }

        public ObservableCollection<Node> Children { get; private set; }

        public bool IsStatic
        {
            get { return Property(() => IsStatic); }
            set { Property(() => IsStatic, value); }
        }

        public bool IsPartOfDeviceTags
        {
            get { return Property(() => IsPartOfDeviceTags); }
            set { Property(() => IsPartOfDeviceTags, value); }
        }
    }
}
