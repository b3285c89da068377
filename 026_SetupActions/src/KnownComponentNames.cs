/*
 * Lists the recognized component names. All is a property that builds a new array on each read, so
 * it always sees the initialized fields below.
 */
using System.Collections.Generic;

namespace SetupActions
{
    internal static class KnownComponentNames
    {
        public static IEnumerable<string> All => new[]
        {
            ServerApplication,
            ClientApplication,
        };

        public static readonly string ServerApplication = "PribeVo_Server";
        public static readonly string ClientApplication = "PribeVo_Client";
    }
}
