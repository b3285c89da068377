/*
 * Registration and resolution contract keyed by interface type; the generic constraint turns a
 * mismatched implementation into a compile error.
 */
namespace Telvonex.ClientCommunication.Prism
{
    public interface IServiceContainer
    {
        void Register<TInterface, TImplementation>()
           where TImplementation : TInterface;

        void RegisterSingleton<TInterface, TImplementation>()
           where TImplementation : TInterface;

        /// <summary>
        /// Registers an existing instance.
        /// </summary>
        void RegisterSingleton<TInterface>(TInterface implementation);

        TInterface Resolve<TInterface>();
    }
}
