using System;
using Client.Common.UI.Controls.Web.Private;
using Microsoft.Web.WebView2.Core;

namespace Client.Common.UI.Controls.Web;

/// <summary>
/// Program-defined permission categories that gate which native browser APIs may be used.
/// </summary>
[Flags]
public enum WebPermissions
{
    /// <summary>
    /// Flags can be combined; for example ClipboardRead | Camera has the value 5.
    /// </summary>
    None = 0,
    ClipboardRead = 1 << 0, 
    Microphone    = 1 << 1, 
    Camera        = 1 << 2, 
}
