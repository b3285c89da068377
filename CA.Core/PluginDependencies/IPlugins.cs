using System.Collections.Generic;

namespace CA.Core.PluginDependencies
{
    /// <summary>
    /// Every registered implementation of <typeparamref name="T"/>, in a fixed order.
    /// </summary>
    public interface IPlugins<out T>
    {
        IEnumerable<T> Ordered { get; }
    }
}
