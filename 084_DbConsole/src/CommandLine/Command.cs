/*
 * Lists the commands; None is the default and ParametersValidator rejects it.
 */
namespace DbConsole.CommandLine
{
    internal enum Command
    {
        None,
        Backup,
        Restore
    }
}
