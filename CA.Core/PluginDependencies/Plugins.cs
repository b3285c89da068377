using System.Collections.Generic;
using System.Linq;

namespace CA.Core.PluginDependencies
{
    /// <summary>
    /// The plugins the container resolves for <typeparamref name="T"/>, kept in the order it gives them
    /// (registration order); the same instances on every read.
    /// </summary>
    public class Plugins<T> : IPlugins<T>
    {
        private readonly IList<T> plugins;

        public Plugins(IEnumerable<T> plugins)
        {
            this.plugins = plugins.ToList();
        }

        public IEnumerable<T> Ordered => plugins;
    }
}
