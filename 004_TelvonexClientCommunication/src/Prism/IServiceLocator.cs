/*
 * Resolves a service by its interface type and offers no registration methods.
 */
namespace Telvonex.ClientCommunication.Prism
{
    public interface IServiceLocator
    {
        TInterface Get<TInterface>();
    }
}
