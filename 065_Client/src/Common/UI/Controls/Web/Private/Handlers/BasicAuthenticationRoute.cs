namespace Client.Common.UI.Controls.Web.Private.Handlers;

/// <summary>
/// Describes which authentication surface should be used for a basic authentication challenge.
/// </summary>
internal enum BasicAuthenticationRoute
{
    /// <summary>
    /// Another challenge is already waiting for this browser, so the duplicate request should be cancelled.
    /// </summary>
    CancelDuplicate,

    /// <summary>
    /// A valid XProxy request can be satisfied without showing a user dialog.
    /// </summary>
    ProxyCredentialStore,

    /// <summary>
    /// The visible built-in credentials dialog should handle the challenge.
    /// </summary>
    CredentialsDialog,
}
