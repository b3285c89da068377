using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Microsoft.Web.WebView2.Core;

namespace Client.Common.UI.Controls.Web.Private.Handlers;

/// <summary>
/// Provides a view over a native basic-authentication request that remains
/// deferred until it is answered, cancelled and completed.
/// </summary>
internal sealed class PendingAuthenticationChallenge : IPendingAuthenticationChallenge
{
    private readonly CoreWebView2BasicAuthenticationRequestedEventArgs args;
    private readonly CoreWebView2Deferral deferral;

    /// <summary>
    /// Initializes the pending challenge and holds its WebView2 deferral.
    /// </summary>
    /// <param name="args">WebView2's basic-authentication event arguments.</param>
    public PendingAuthenticationChallenge(
        CoreWebView2BasicAuthenticationRequestedEventArgs args)
    {
        this.args = args;
        Uri = args.Uri;
        Challenge = args.Challenge;
        // The deferral keeps WebView2 waiting after this handler returns; Complete must run
        // exactly once or the request stays paused.
        deferral = args.GetDeferral();
    }

    public string Uri { get; }

    public string Challenge { get; }

    public void Respond(string userName, string password)
    {
        args.Response.UserName = userName;
        args.Response.Password = password;
    }

    public void Cancel()
    {
        args.Cancel = true;
    }

    public void Complete()
    {
        deferral.Complete();
    }
}

/// <summary>
/// Owns the browser's set of paused authentication requests. Equivalent
/// requests are answered together with one user decision.
/// </summary>
internal sealed class PendingAuthenticationChallenges
{
    private readonly Dictionary<string, List<IPendingAuthenticationChallenge>> pending =
        new(StringComparer.Ordinal);
    private readonly BrowserTeardown teardown = new();

    /// <summary>
    /// Records a new native authentication request. Equivalent requests are grouped
    /// until the user supplies a shared answer.
    /// </summary>
    /// <param name="challenge">The WebView2 request waiting for an answer.</param>
    /// <returns>True when the browser should ask for new credentials; false when an
    /// equivalent request is already waiting on the same answer.</returns>
    public bool Add(IPendingAuthenticationChallenge challenge)
    {
        // Grouping uses the origin, scheme and realm, so requests for different paths on one site
        // share a single prompt.
        var key = CreateKey(challenge.Uri, challenge.Challenge);
        if (pending.TryGetValue(key, out var waiting))
        {
            waiting.Add(challenge);
            return false;
        }

        // Only the first request of a group makes the caller prompt; later ones just join this
        // list.
        pending[key] = [challenge];
        return true;
    }

    public void Answer(
        IPendingAuthenticationChallenge first,
        string userName,
        string password)
    {
        var key = CreateKey(first.Uri, first.Challenge);
        // Removing before answering means a second Answer for the same group finds nothing and
        // returns without touching any request twice.
        if (!pending.TryGetValue(key, out var grouped) || !pending.Remove(key))
        {
            return;
        }

        foreach (var challenge in grouped)
        {
            AnswerOne(challenge, userName, password);
        }
    }

    public void CancelAll()
    {
        // The list is copied and the dictionary cleared first, so teardown works on a snapshot and
        // a later Answer sees no stale groups.
        var challenges = pending.Values.SelectMany(list => list).ToList();
        pending.Clear();
        foreach (var challenge in challenges)
        {
            // Null credentials route every request to the cancel path.
            AnswerOne(challenge, null, null);
        }
    }

    /// <summary>
    /// Builds a match for challenges from one origin with the same
    /// authentication protocol and realm.
    /// </summary>
    /// <param name="requestUri">The request URI reported by WebView2.</param>
    /// <param name="challenge">The native authentication challenge.</param>
    /// <returns>The key used to group equivalent waiting requests.</returns>
    internal static string CreateKey(string requestUri, string challenge)
    {
        var origin = Uri.TryCreate(requestUri, UriKind.Absolute, out var uri) ?
            $"{uri.Scheme}://{uri.Host}:{uri.Port}" :
            requestUri;
        // The result is ignored; realm is used as found, so a challenge without one groups under
        // an empty realm.
        CustomRequestHandler.TryGetRealm(challenge, out var realm);
        return $"{origin}|{GetScheme(challenge)}|{realm}";
    }

    private static string GetScheme(string challenge)
    {
        if (string.IsNullOrWhiteSpace(challenge))
        {
            return string.Empty;
        }

        // The HTTP challenge itself supplies the protocol as its first token.
        var match = Regex.Match(challenge, @"^\s*([^\s,]+)");
        // Upper-casing makes "basic" and "Basic" share a key.
        return match.Success ? match.Groups[1].Value.ToUpperInvariant() : string.Empty;
    }

    private void AnswerOne(
        IPendingAuthenticationChallenge challenge,
        string userName,
        string password)
    {
        var answered = userName == null || password == null ?
            teardown.TryRun(
                challenge.Cancel,
                "cancelling a waiting authentication request") :
            teardown.TryRun(
                () => challenge.Respond(userName, password),
                "answering a waiting authentication request");
        // When the answer or cancel throws, cancelling is tried so the request is not left with a
        // partial response.
        if (!answered)
        {
            teardown.TryRun(
                challenge.Cancel,
                "cancelling a waiting authentication request");
        }

        // Completion runs whatever happened above, so the deferral is always released.
        teardown.TryRun(
            challenge.Complete,
            "completing a waiting authentication request");
    }
}
