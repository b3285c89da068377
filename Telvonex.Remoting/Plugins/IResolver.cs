using System.Collections.Generic;

namespace Telvonex.Remoting.Plugins
{
    /// <summary>
    /// Finds the server a facade call goes to when the call does not name one by its uri
    /// (e.g. it names the server by id). An empty list means this resolver does not know.
    /// </summary>
    public interface IResolver
    {
        IReadOnlyList<RemoteCall> Resolve(MethodCall methodCall);
    }
}
