using Microsoft.Extensions.DependencyInjection;

namespace Lannetor.Component.Config.Extensions.Http;

public interface IDigestHttpClientBuilder : IHttpClientBuilder
{
}
