using System.Collections.Generic;
using System.Reflection;

namespace Telvonex.Remoting.Plugins
{
    /// <summary>
    /// A call made on a facade proxy: the contract method and its arguments.
    /// </summary>
    public sealed class MethodCall
    {
        public MethodCall(MethodInfo method, IReadOnlyList<object> arguments)
        {
            Method = method;
            Arguments = arguments;
        }

        public MethodInfo Method { get; }

        public IReadOnlyList<object> Arguments { get; }
    }
}
