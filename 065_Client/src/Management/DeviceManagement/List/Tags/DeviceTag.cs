/*
 * Tree node for a single device tag that records which server-side tags it represents.
 */
namespace Client.Management.DeviceManagement.List.Tags;

using System;
using System.Collections.Generic;
using System.Linq;

using WindowsClientApi.DeviceHandling.DeviceTags;

using Telvonex.Core.Contracts;

public class DeviceTag : Node
{
    public DeviceTag()
    {
    }

    /// <summary>
    /// Marks the node as part of device tags and seeds TagIds with the given DTO.
    /// </summary>
    public DeviceTag(DeviceTagDto tag)
    {
        ArgumentNullException.ThrowIfNull(tag, "tag");

        Name = tag.Name;
        IsPartOfDeviceTags = true;
        TagIds.Add(tag);
    }

    /// <summary>
    /// A match needs both ServerId and Id to be equal, because tag ids are only unique within one
    /// server.
    /// </summary>
    public bool Contains(DeviceTagDto deviceTag)
    {
        return this.TagIds.Any(tag => tag.ServerId == deviceTag.ServerId && tag.Id == deviceTag.Id);
    }

    public void Remove(DeviceTagDto deviceTag)
    {
        int index = TagIds.IndexOf(tag => tag.ServerId == deviceTag.ServerId && tag.Id == deviceTag.Id);

        // Only the first match is removed. A tag that is absent is ignored.
        if (index != -1)
        {
            TagIds.RemoveAt(index);
        }
    }
}
