/*
 * Argument that wraps its text in SecretString, so printing or serializing it shows a mask instead
 * of the text.
 */
namespace DbConsole.CommandLine.Arguments
{
    internal class SecretStringArgument : Argument<SecretString>
    {
        public static SecretStringArgument Optional => new SecretStringArgument() { IsOptional = true };
        public static SecretStringArgument Mandatory => new SecretStringArgument() { IsOptional = false };

        /// <summary>
        /// Empty text is refused by TrySet, so the value stays null and counts as unset.
        /// </summary>
        public override bool HasValue => Value != null;

        public override bool TrySet(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            Value = new SecretString(value);
            return true;
        }
    }
}
