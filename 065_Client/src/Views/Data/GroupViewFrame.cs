/*
 * Folder view frame subtype that reports telemetry as "Folder" and clones into a new
 * GroupViewFrame with the same Id, Version and ServerId.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Views.Data
{
    public class GroupViewFrame : FolderViewFrame
    {
        public GroupViewFrame()
        {

        }
        public GroupViewFrame(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {

        }
        public override string TelemetryName => "Folder";

        public override ViewFrame CreateInstanceForClone() => new GroupViewFrame(Id, Version, ServerId);
    }
}
