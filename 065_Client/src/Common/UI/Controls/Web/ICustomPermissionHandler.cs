/*
 * Adds a settable clipboard access flag to CefSharp's permission handler contract.
 */
using CefSharp;

namespace Client.Common.UI.Controls.Web
{
    public interface ICustomPermissionHandler : IPermissionHandler
    {
        bool AutoAllowClipboardAccess { get; set; }
    }
}
