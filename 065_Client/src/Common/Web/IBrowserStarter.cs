using System;

namespace Client.Common.Web
{
    /// <summary>
    /// Opens an address in the user's default browser; false when that failed.
    /// </summary>
    public interface IBrowserStarter
    {
        bool TryStartBrowser(Uri address);
    }
}
