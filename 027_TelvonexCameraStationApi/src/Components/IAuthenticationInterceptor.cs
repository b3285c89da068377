/*
 * Exposes the interception entry point, so callers depend on this interface instead of the
 * concrete interceptor.
 */
using CA.Core.DynamicProxy;

namespace Telvonex.CameraStationApi.Components
{
	/// <summary>
	/// Telvonex.CameraStationApi.Componentsレイヤ内部のコードが 外部のAxis.CameraStationApi.Componentsに依存するのを防ぐ
	/// </summary>
	public interface IAuthenticationInterceptor
	{
		void Intercept(IInvocation invocation);
	}
}
