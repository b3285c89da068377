/*
 * An exception whose only content is the message passed to its constructor.
 */
using System;

namespace WindowsClientApi.Services.NorraRia
{
    public class DeploymentAgentDtoException : Exception
    {
        public DeploymentAgentDtoException(string message):base(message)
        {
        }
    }
}
