/*
 * Parameter set that also holds a command value; TrySetCommand reports whether the command was
 * accepted.
 */
namespace DbConsole.CommandLine
{
    internal interface IParameters<TCommand> : IParameters where TCommand : struct
    {
        TCommand Command { get; }

        bool TrySetCommand(TCommand command);
    }
}
