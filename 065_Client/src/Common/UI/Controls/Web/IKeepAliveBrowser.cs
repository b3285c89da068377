/*
 * Defines a disposable browser that reports when its process exits and clears sign-ins
 * asynchronously.
 */
using System;
using System.Threading.Tasks;

namespace Client.Common.UI.Controls.Web
{
    public interface IKeepAliveBrowser : IDisposable
    {
        event EventHandler? BrowserProcessExited;

        Task ClearSignInsAsync();
    }
}
