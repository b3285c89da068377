/*
 * Subtype of FolderViewFrame whose only own member is Clone. Clone returns a GroupViewFrame
 * instead of the base type and copies state through UpdateObject.
 */
using Telvonex.ClientCommunication.Servers;
using System;

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// Mostly an alias for FolderViewFrame.
    /// </summary>
    public class GroupViewFrame : FolderViewFrame
    {
        public GroupViewFrame() { }

        public GroupViewFrame(int? id, int? version, ServerId serverId)
            : base(id, version, serverId) { }

        public override object Clone()
        {
            var newViewFrame = new GroupViewFrame(Id, Version, ServerId);
            newViewFrame.UpdateObject(this);
            return newViewFrame;
        }
    }
}
