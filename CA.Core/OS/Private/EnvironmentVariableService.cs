using System;

namespace CA.Core.OS.Private
{
    public class EnvironmentVariableService : IEnvironmentVariableService
    {
        public void SetEnvironmentVariable(string variable, string value, EnvironmentVariableTarget target)
        {
            Environment.SetEnvironmentVariable(variable, value, target);
        }
    }
}
