/*
 * Flag argument parsed with bool.TryParse.
 */
namespace DbConsole.CommandLine.Arguments
{
    internal class BoolArgument : Argument<bool>
    {
        public static BoolArgument Optional => new BoolArgument { IsOptional = true };
        public static BoolArgument Mandatory => new BoolArgument { IsOptional = false };
        /// <summary>
        /// Only true counts as a value, so an explicit false is treated like an unset flag.
        /// </summary>
        public override bool HasValue => Value;

        public override bool TrySet(string value)
        {
            var isSet = bool.TryParse(value, out var result);
            // Unparsable text such as yes leaves Value false and returns false.
            Value = isSet ? result : false;
            return isSet;
        }
    }
}
