using System;

namespace Telvonex.Core.Contracts
{
    /// <summary>
    /// <see cref="Parameter"/>'s checks in the extension form (<c>value.RequiresNotNull()</c>).
    /// </summary>
    public static class ParameterExtensions
    {
        public static void RequiresNotNull(this object value)
        {
            if (value == null)
                throw new ArgumentNullException();
        }

        public static void RequiresNotNull(this object value, string parameterName)
        {
            if (value == null)
                throw new ArgumentNullException(parameterName);
        }
    }
}
