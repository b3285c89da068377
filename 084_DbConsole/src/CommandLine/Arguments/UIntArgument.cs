/*
 * Unsigned integer argument parsed with uint.TryParse.
 */
namespace DbConsole.CommandLine.Arguments
{
    internal class UIntArgument : Argument<uint>
    {
        public static UIntArgument Optional => new UIntArgument() { IsOptional = true };
        public static UIntArgument Mandatory => new UIntArgument() { IsOptional = false };

        public override bool TrySet(string value)
        {
            var isSet = uint.TryParse(value, out uint result);
            // On failure, for example -1 or abc, Value becomes 0, and because this goes through
            // the setter HasValue turns true.
            Value = isSet ? result : 0;
            return isSet;
        }
    }
}
