using System;
using System.Globalization;
using System.Windows.Input;

namespace Client.Common.UI.Controls.Web.Private
{
    /// <summary>
    /// Encodes the page-space clicks that the in-page script on a <see cref="WebContent"/> page
    /// reports back to the host.
    /// </summary>
    /// <remarks>
    /// The script runs in the <em>page</em> world and can only reach the host through
    /// <c>window.chrome.webview.postMessage</c>. Every message is tagged with a token the host
    /// generated for the page it is listening on, so reports that carry another token are ignored.
    /// </remarks>
    internal static class WebContentClickMessage
    {
        /// <summary>
        /// Messages without this exact prefix are left to other handlers, so it must match the
        /// prefix written by GetListenerScript.
        /// </summary>
        private const string Prefix = "__acs_click__:";

        /// <summary>
        /// Enough to double- and triple-click; higher reported click counts are clamped to this value.
        /// </summary>
        private const int MaxClickCount = 3;

        /// <summary>
        /// Creates the script that mirrors clicks on a page to the application, tagged with
        /// <paramref name="token"/>.
        /// </summary>
        public static string GetListenerScript(string token)
        {
            // The token is spliced verbatim into script source, so only the 32 hex digits of the N
            // format are accepted; any quote or separator would change the script or the message
            // split.
            if (!Guid.TryParseExact(token, "N", out _))
            {
                throw new ArgumentException("The click listener token must be a GUID in N format.", nameof(token));
            }

            return
                "(function(){" +
                // Only the top-level document reports clicks; embedded frames are ignored.
                "if(window!==window.top){return;}" +
                "var post=window.chrome.webview.postMessage.bind(window.chrome.webview);" +
                "document.addEventListener('mousedown',function(e){" +
                "if(!e.isTrusted||e.button>4){return;}" +

                // 1 when a touch produced this event.
                "var t=(e.sourceCapabilities&&e.sourceCapabilities.firesTouchEvents)?1:0;" +
                "post('" + Prefix + token + ":'+e.button+':'+e.detail+':'+t);" +
                "});" +
                "})();";
        }

        /// <summary>Whether <paramref name="message"/> is a page-click report.</summary>
        public static bool IsMessage(string message)
        {
            return message != null && message.StartsWith(Prefix, StringComparison.Ordinal);
        }

        /// <summary>
        /// Tries to decode a page-click report received by the page on which the host listens under
        /// <paramref name="expectedToken"/>.
        /// </summary>
        /// <returns>
        /// <c>false</c> when the message is not a valid, correctly tagged report. Anything that
        /// fails this check is ignored. The click count is clamped to an inclusive range of
        /// <c>1</c> to <see cref="MaxClickCount"/>.
        /// </returns>
        public static bool TryParse(string message, string expectedToken, out WebContentClickedEventArgs args)
        {
            args = null;

            // A null expected token means no page is listening, so every report is rejected rather
            // than matched.
            if (message is null || expectedToken is null || !IsMessage(message))
            {
                return false;
            }

            string[] parts = message.Substring(Prefix.Length).Split(':');

            // A token with a colon would add a part, so exactly four parts means prefix, token,
            // button, count and touch flag, e.g. "<token>:0:2:0" is a left double click by mouse.
            if (parts.Length != 4
                || !string.Equals(parts[0], expectedToken, StringComparison.Ordinal)
                || !TryParseButton(parts[1], out MouseButton button)
                || !int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int clickCount)
                || !int.TryParse(parts[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out int isTouch))
            {
                return false;
            }

            // The DOM reports detail 0 for some synthetic or touch presses and keeps counting past
            // three on rapid clicks; a detail of 0 becomes 1 and 5 becomes 3.
            clickCount = Math.Min(Math.Max(clickCount, 1), MaxClickCount);
            // Any nonzero touch value counts as touch, though the script only sends 0 or 1.
            args = new WebContentClickedEventArgs(button, clickCount, isTouch != 0);
            return true;
        }

        private static bool TryParseButton(string value, out MouseButton button)
        {
            // The DOM's MouseEvent.button is a fixed range, so the mapping is spelled out rather
            // than tied to the WPF enumeration's declaration order.
            switch (value)
            {
                case "0": button = MouseButton.Left; return true;
                case "1": button = MouseButton.Middle; return true;
                case "2": button = MouseButton.Right; return true;
                case "3": button = MouseButton.XButton1; return true;
                case "4": button = MouseButton.XButton2; return true;
                // Left is only a placeholder for the out parameter; callers must ignore it when
                // false is returned.
                default: button = MouseButton.Left; return false;
            }
        }
    }
}
