/*
 * Formats an argument for display and returns null when it has no value, so unset options can be
 * dropped.
 */
using Telvonex.Core.Text;

namespace DbConsole.CommandLine.Arguments
{
    internal static class ArgumentExtensions
    {
        /// <summary>
        /// When no name is passed, the compiler fills name with the caller's source text for the
        /// argument.
        /// </summary>
        public static string NameAndValueOrDefault(this IArgument argument, [System.Runtime.CompilerServices.CallerArgumentExpression(nameof(argument))] string name = null)
        {
            return argument.HasValue ? Txt.I($"{name}: {argument}") : null;
        }

        public static string ValueOrDefault(this IArgument argument)
        {
            return argument.HasValue ? argument.ToString() : null;
        }
    }
}
