/*
 * Delegate shapes for a credential check and for GET and POST handlers that take a URL and return
 * bytes or strings. PostStringCallback accepts null post data. ProxyMode selects Request or
 * Streamed handling.
 */
using JetBrains.Annotations;

namespace Telvonex.Net.Mockups
{
    public delegate bool CredentialsCallback(string userName, string password);

    public delegate byte[] GetBinaryCallback([NotNull] System.Uri url);

    public delegate string GetStringCallback([NotNull] System.Uri url);

    public delegate byte[] PostBinaryCallback([NotNull] System.Uri url, [NotNull] byte[] postData);

    public delegate string PostStringCallback([NotNull] System.Uri url, [CanBeNull] string postData);

    public enum ProxyMode
    {
        Request,

        Streamed
    }
}
