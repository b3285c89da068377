using System;

namespace CA.Core.OS
{
    /// <summary>Environment variables of the process, the user or the machine.</summary>
    public interface IEnvironmentVariableService
    {
        void SetEnvironmentVariable(string variable, string value, EnvironmentVariableTarget target);
    }
}
