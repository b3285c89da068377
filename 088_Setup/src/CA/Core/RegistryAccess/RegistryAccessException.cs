using System;

namespace CA.Core.RegistryAccess
{
    /// <summary>
    /// An exception that is thrown if there are any problems with the registry.
    /// </summary>
    public class RegistryAccessException : Exception
    {
        /// <summary>
        /// Thrown for registry access problems; the constructors mirror the standard Exception
        /// ones.
        /// </summary>
        public RegistryAccessException()
        {
        }

        public RegistryAccessException(string message)
            : base(message)
        {
        }

        public RegistryAccessException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
