using System;
using System.Threading.Tasks;

namespace Client.Common.UI.Controls.Web.LocalStorage;

/// <summary>
/// Maintains a fake global localStorage in the browser.
/// </summary>
internal interface IJavaScriptLocalStorageService : IDisposable
{
    /// <summary>
    /// Raised after the storage options has changed.
    /// </summary>
    event EventHandler? ValuesChanged;

    /// <summary>
    /// Sets the browser for management of localStorage synchronization logic and initializes handlers for synchronization.
    /// </summary>
    /// <param name="browser">Browser instance</param>
    void Initialize(IAcsWebBrowser browser);

    /// <summary>
    /// Registers the document-created script again.
    /// </summary>
    Task ReRegisterDocumentCreatedScriptAsync();
}
