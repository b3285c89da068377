using System;

namespace Telvonex.DependencyInjection
{
    /// <summary>A type could not be resolved: not registered, or one of its dependencies could not be made.</summary>
    [Serializable]
    public class ResolveException : Exception
    {
        public ResolveException(Type type, string message, Exception innerException)
            : base(message, innerException)
        {
            RequestedType = type;
        }

        public Type RequestedType { get; }
    }
}
