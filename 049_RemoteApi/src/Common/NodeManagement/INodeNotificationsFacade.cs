/*
 * Registers and unregisters INodeListenerFacade instances for node change callbacks.
 */
namespace WindowsClientApi.Common.NodeManagement
{
    public interface INodeNotificationsFacade
    {
        void AddListener(INodeListenerFacade listener);

        void RemoveListener(INodeListenerFacade listener);
    }
}
