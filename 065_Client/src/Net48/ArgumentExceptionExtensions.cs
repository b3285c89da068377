#if NETFRAMEWORK
namespace Client
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// net48 build only: the argument guards of .NET 6+ (ArgumentNullException.ThrowIfNull,
    /// ArgumentException.ThrowIfNullOrEmpty) that the newer files of the client call. In namespace Client, so every
    /// file of the client sees them.
    /// </summary>
    internal static class ArgumentExceptionExtensions
    {
        extension(ArgumentNullException)
        {
            public static void ThrowIfNull(object argument, [CallerArgumentExpression(nameof(argument))] string paramName = null)
            {
                if (argument is null)
                {
                    throw new ArgumentNullException(paramName);
                }
            }
        }

        extension(ArgumentException)
        {
            public static void ThrowIfNullOrEmpty(string argument, [CallerArgumentExpression(nameof(argument))] string paramName = null)
            {
                if (argument is null)
                {
                    throw new ArgumentNullException(paramName);
                }

                if (argument.Length == 0)
                {
                    throw new ArgumentException("The value cannot be an empty string.", paramName);
                }
            }
        }
    }
}
#endif
