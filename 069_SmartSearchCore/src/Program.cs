/*
 * The entry point wires one shared logging provider and one WindowsService into the installer,
 * uninstaller, storage and commander. It then parses and runs the command, flushes the log to
 * file, and returns Run's exit code as the process exit code.
 */
namespace SmartSearchCore
{
    public class Program
    {
        public static int Main(string[] args)
        {
            ILoggingProvider logEntry = new LoggingProvider();
            IWindowsService windowsService = new WindowsService(new Logger<WindowsService>(logEntry));

            IInstaller installer =
                new Installer(new Logger<Installer>(logEntry), windowsService);

            IUninstaller uninstaller =
                new Uninstaller(new Logger<Uninstaller>(logEntry), windowsService);

            IStorage storage =
                new Storage(new Logger<Storage>(logEntry));

            ICommander commander =
                new Commander(new Logger<Commander>(logEntry), windowsService, installer, uninstaller, storage);

            var command = commander.Parse(args);
            var exitCode = commander.Run(command, args);
            // Run catches every exception, so this flush is reached after failed commands too.
            logEntry.WriteFile();

            return exitCode;
        }
    }
}
