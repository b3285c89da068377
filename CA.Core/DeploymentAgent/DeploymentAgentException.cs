using System;

namespace CA.Core.DeploymentAgent
{
    /// <summary>The deployment agent's configuration could not be written.</summary>
    public class DeploymentAgentException : Exception
    {
        public DeploymentAgentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
