/*
 * Represents a waiting authentication challenge with its URI and text. It can be answered with
 * nullable credentials, cancelled or completed.
 */
using System;

namespace Client.Common.UI.Controls.Web.Private.Handlers;

internal interface IPendingAuthenticationChallenge
{
    string? Uri { get; }

    string? Challenge { get; }

    void Respond(string? userName, string? password);

    void Cancel();

    void Complete();
}
