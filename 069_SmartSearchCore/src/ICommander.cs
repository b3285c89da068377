/*
 * Defines the commands accepted on the command line, the process exit codes that Run returns, and
 * the ICommander contract that Main uses.
 */
namespace SmartSearchCore
{
    public enum Command
    {
        /// <summary>
        /// Parse returns this when the argument names no member, and Run answers it with
        /// ExitCodes.UnknownCommand.
        /// </summary>
        Unknown,
        Install,
        Uninstall,
        Start,
        Stop,
        Status,
        Backup,
    }

    public static class ExitCodes
    {
        public const int Success = 0;
        public const int NotRunning = 1;
        public const int UnknownCommand = 2;
        public const int ServiceFailure = 3;
        public const int InstallFailure = 4;
        public const int UnexpectedFailure = 5;
        public const int Storage = 6;

        public static class Backup
        {
            public const int Unknown = 1;
            public const int NotEnoughSpace = 2;
            public const int AccessDenied = 3;
        }
    }

    public interface ICommander
    {
        /// <summary>
        /// Parse arguments.
        /// </summary>
        Command Parse(string[] args);
        /// <summary>
        /// Run command.
        /// </summary>
        int Run(Command command, string[] args);
    }
}
