/*
 * Wraps one server node for display and filtering. It copies the id, name and address, and whether
 * the roles include System, from either a listed node or the response to adding a node.
 */
namespace Client.Configuration.Servers
{
    using System.Linq;

    using Telvonex.UI.Mvvm;

    using WindowsClientApi.Common.NodeManagement;
    using WindowsClientApi.Common.NodeManagement.Dtos;

    public class ServerViewModel : ViewModelBase, IFilterable
    {
        public ServerViewModel(ListNodeDto listNodeDto)
        {
            Id = listNodeDto.NodeIdDto;
            Name = listNodeDto.Name;
            // A node counts as a system server when System appears anywhere in its role
            // collection; an empty collection gives false.
            IsSystemServer = listNodeDto.NodeRoles.Contains(NodeRoleDto.System);
            Address = listNodeDto.Address;
        }

        public ServerViewModel(AddNodeResponseDto addNodeResponseDto)
        {
            Id = addNodeResponseDto.NodeIdDto;
            Name = addNodeResponseDto.Name;
            IsSystemServer = addNodeResponseDto.NodeRoles.Contains(NodeRoleDto.System);
            Address = addNodeResponseDto.Address;
        }

        public NodeIdDto Id
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public bool IsSystemServer
        {
            get;
            private set;
        }

        public string Address
        {
            get;
            private set;
        }

        /// <summary>
        /// Filtering sees the name, the system flag and the address, but never the id.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[] { Name, IsSystemServer, Address };
        }
    }
}
