/*
 * Process exit codes shared by the commands. Top-level codes run 0 to 6, and ConfigurationSheet
 * continues from 7 to 12. The Backup nested codes 1 to 3 reuse top-level values, so the same
 * number can mean different things depending on which command produced it.
 */
namespace SmartSearchCore.Libs
{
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

        public static class ConfigurationSheet
        {
            public const int MissingArgument = 7;
            public const int FailedToGetCameras = 8;
            public const int FailedToGetStorage = 9;
            public const int FailedToSaveHtml = 10;
            public const int FailedToGetFreeTextSearchEnabled = 11;
            public const int FailedToGetTriggers = 12;
        }
    }
}
