using Telvonex.Core.Contracts;

namespace Telvonex.Core.Extensions
{
    public static class BooleanExtensions
    {
        /// <summary>
        /// <c>condition.Requires()</c>: the same check as Asserter.Requires(condition).
        /// </summary>
        public static void Requires(this bool condition)
        {
            Asserter.Requires(condition);
        }
    }
}
