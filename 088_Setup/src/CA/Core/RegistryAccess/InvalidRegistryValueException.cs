using System;

namespace CA.Core.RegistryAccess
{
    /// <summary>
    /// An exception thrown when attempting to write an unsupported type to the
    /// registry.
    /// </summary>
    public class InvalidRegistryValueException : Exception
    {
        /// <summary>
        /// Thrown when a value of an unsupported type would be written to the registry;
        /// constructors mirror Exception.
        /// </summary>
        public InvalidRegistryValueException()
        {
        }

        public InvalidRegistryValueException(string message)
            : base(message)
        {
        }

        public InvalidRegistryValueException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
