using WindowsClientApi.Common.LogHandling.Dtos;

namespace Telvonex.CameraStationApi.Components
{
	/// <summary>
	/// Describes a hosted facade by its component name and binding options.
	/// </summary>
	public interface IWebServiceFacade
	{
		string ComponentName { get; }

		BindingOptions GetBindingOptions();
	}
}
