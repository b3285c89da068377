/*
 * Plain text argument that refuses empty text.
 */
namespace DbConsole.CommandLine.Arguments
{
    internal class StringArgument : Argument<string>
    {
        public static StringArgument Optional => new StringArgument() { IsOptional = true };
        public static StringArgument Mandatory => new StringArgument() { IsOptional = false };
        /// <summary>
        /// Empty text counts as no value, even if an empty string was assigned to Value directly.
        /// </summary>
        public override bool HasValue => !string.IsNullOrEmpty(Value);

        public override bool TrySet(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            Value = value;
            return true;
        }
    }
}
