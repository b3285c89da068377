using System;

namespace Telvonex.DependencyInjection
{
    /// <summary>The built container; disposing it (also with await using) disposes the instances it made.</summary>
    public interface IContainer : IResolver, IDisposable, IAsyncDisposable
    {
    }
}
