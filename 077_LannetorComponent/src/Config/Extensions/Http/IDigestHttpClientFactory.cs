namespace Lannetor.Component.Config.Extensions.Http;

/// <summary>
/// Hands out clients of the audio server whose Digest handler is rebuilt when the stored
/// credentials or URL change.
/// </summary>
public interface IDigestHttpClientFactory : IHttpClientFactory
{
}
