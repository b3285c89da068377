using System;
using System.Collections.Concurrent;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.Remoting.Client
{
    [SingleInstance]
    public class ClientExceptionWhitelist : IClientExceptionWhitelist
    {
        private readonly ConcurrentDictionary<string, Func<string, Exception>> factories = new ConcurrentDictionary<string, Func<string, Exception>>();

        public void AddWhitelistedException(Func<string, Exception> factory)
        {
            var typeName = factory(string.Empty).GetType().FullName;
            factories[typeName] = factory;
        }

        public Exception TryCreate(string exceptionTypeName, string message)
        {
            return exceptionTypeName != null && factories.TryGetValue(exceptionTypeName, out var factory) ? factory(message) : null;
        }
    }
}
