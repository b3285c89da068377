using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Telvonex.Core.Logging;

namespace Telvonex.Core.Contracts
{
    /// <summary>
    /// Checks on method arguments: a null argument throws ArgumentNullException, any other broken
    /// requirement ArgumentException.
    /// </summary>
    public static class Parameter
    {
        public static void Requires(bool condition)
        {
            if (!condition)
                throw new ArgumentException("Parameter requirement not met");
        }

        public static void Requires(bool condition, string format, params object[] args)
        {
            if (!condition)
                throw new ArgumentException(Log.FormatMessage(format, args));
        }

        public static void RequiresNotNull(object value)
        {
            if (value == null)
                throw new ArgumentNullException();
        }

        public static void RequiresNotNull(object value, string parameterName)
        {
            if (value == null)
                throw new ArgumentNullException(parameterName);
        }

        public static void RequiresNotNull<T>(T value, string parameterName)
        {
            if (value == null)
                throw new ArgumentNullException(parameterName);
        }

        public static void RequiresNotNull<T>(T value, Expression<Func<T>> parameter)
        {
            if (value == null)
                throw new ArgumentNullException(NameOf(parameter));
        }

        public static void RequiresNotNullOrWhiteSpace(string value)
        {
            RequiresNotNullOrWhiteSpace(value, (string)null);
        }

        public static void RequiresNotNullOrWhiteSpace(string value, string parameterName)
        {
            if (value == null)
                throw new ArgumentNullException(parameterName);
            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentException("Value must not be empty or white space", parameterName);
        }

        public static void RequiresNotNullOrWhiteSpace(string value, Expression<Func<string>> parameter)
        {
            RequiresNotNullOrWhiteSpace(value, NameOf(parameter));
        }

        private static string NameOf<T>(Expression<Func<T>> parameter)
        {
            return (parameter?.Body as MemberExpression)?.Member.Name;
        }
    }
}
