using System.Collections;

namespace DbConsole.CommandLine.Arguments
{
    /// <summary>
    /// A repeatable option seen as its items, e.g. for JSON output.
    /// </summary>
    internal interface IListArgument : IArgument, IEnumerable
    {
    }
}
