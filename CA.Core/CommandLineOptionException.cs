using System;

namespace CA.Core
{
    /// <summary>A command line names an option not declared, or gives an option's argument wrongly.</summary>
    [Serializable]
    public class CommandLineOptionException : Exception
    {
        public CommandLineOptionException(string message)
            : base(message)
        {
        }
    }
}
