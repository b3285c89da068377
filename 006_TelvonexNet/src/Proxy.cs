/*
 * Builds IWebProxy instances: a WebProxy with no address so requests go direct, the system proxy,
 * or a manual proxy whose semicolon-separated bypass list is turned into anchored regular
 * expressions that allow an optional scheme prefix and an optional port.
 */
using System;
using System.Net;

namespace Telvonex.Net
{
    /// <summary>
    /// Class which aids to build proxy descriptions.
    /// </summary>
    public static class Proxy
    {
        public static IWebProxy DisabledProxy
        {
            // A new instance is created on every read.
            get { return new WebProxy(); }
        }

        public static IWebProxy IEProxy
        {
            get { return WebRequest.GetSystemWebProxy(); }
        }

        public static IWebProxy GetManualProxy(string address, int port, string bypassList, bool bypassLocal)
        {
            string[] bypassExpressions = MakeRegExByPassList(bypassList);
            return new WebProxy(address + ":" + port, bypassLocal, bypassExpressions);
        }

        private static string[] MakeRegExByPassList(string bypassList)
        {
            if (string.IsNullOrEmpty(bypassList))
            {
                return new string[] { };
            }

            var bypassExpressions = bypassList.Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < bypassExpressions.Length; i++)
            {
                // Dots are escaped before stars become .*, otherwise the dot inside .* would be
                // escaped too; e.g. "*.lan" becomes ".*\.lan(:\d+)?$", which starts with .* and so
                // gets no prefix.
                bypassExpressions[i] = bypassExpressions[i].Replace(".", "\\.").Replace("*", ".*") + RegexpAnyPort + "$";
                bypassExpressions[i] = FixBeginningOfLineExpressions(bypassExpressions[i]);
            }

            return bypassExpressions;
        }

        private static string FixBeginningOfLineExpressions(string theExpression)
        {
            if (!theExpression.StartsWith(".*", StringComparison.Ordinal))
            {
                return RegexpStart + theExpression;
            }

            return theExpression;
        }

        private const string RegexpStart = "((^.*//)|(^))";
        private const string RegexpAnyPort = "(:\\d+)?";
    }
}
