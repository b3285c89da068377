using System;

namespace Telvonex.DependencyInjection
{
    /// <summary>Hands out instances of registered types.</summary>
    public interface IResolver
    {
        T Resolve<T>();

        object Resolve(Type type);
    }
}
