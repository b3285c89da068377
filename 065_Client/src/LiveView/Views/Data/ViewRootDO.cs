using Telvonex.ClientCommunication.Servers;

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// Represents a dummy for the root object for a server in a filtered tree for a device selection wizard.
    /// </summary>
    public class ViewRootDO : FolderViewFrameDO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewRootDO"/> class.
        /// </summary>
        /// <param name="id">Id of the object in the server database.</param>
        /// <param name="version">Version of the object in the server database.</param>
        /// <param name="serverId">Identity of the server where the object is stored.</param>
        public ViewRootDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }
    }
}
