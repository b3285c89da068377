/*
 * List argument that stores each accepted text unchanged. Empty text is rejected by the base
 * TrySet, and each repeat appends.
 */
namespace DbConsole.CommandLine.Arguments
{
    internal class StringListArgument : ListArgument<string>
    {
        public static StringListArgument Optional => new StringListArgument() { IsOptional = true };
        public static StringListArgument Mandatory => new StringListArgument() { IsOptional = false };

        protected override string CreateValue(string value) => value;
    }
}
