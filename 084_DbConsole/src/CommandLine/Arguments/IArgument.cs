/*
 * Type-independent view of an argument for parsers, analyzers and converters.
 */
namespace DbConsole.CommandLine.Arguments
{
    internal interface IArgument
    {
        bool IsOptional { get; }
        bool HasValue { get; }
        bool IsFlag { get; }
        bool IsList { get; }

        bool TrySet(string value);
    }
}
