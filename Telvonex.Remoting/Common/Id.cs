using System;

namespace Telvonex.Remoting.Common
{
    /// <summary>
    /// Names a server by its id instead of its address; a <see cref="RemoteUri"/> built from it is
    /// resolved to the server's address when called.
    /// </summary>
    public sealed class Id
    {
        public Id(string value)
        {
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public string Value { get; }

        public override string ToString() => Value;
    }
}
