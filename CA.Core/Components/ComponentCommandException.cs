using System;

namespace CA.Core.Components
{
    /// <summary>A component's command could not be started or ended with a failure exit code.</summary>
    public class ComponentCommandException : Exception
    {
        public ComponentCommandException(string message)
            : base(message)
        {
        }

        public ComponentCommandException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
