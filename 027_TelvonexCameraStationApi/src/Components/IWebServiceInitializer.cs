/*
 * Declares two ways to host facade services: from an existing facade instance, or from a facade
 * type plus a component name.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

using Telvonex.Core.Logging;

namespace Telvonex.CameraStationApi.Components
{
	public interface IWebServiceInitializer
	{
		void BindServiceObject(WebServiceFacade facade, Type[] serviceInterfaces, BindingOptions options);

		void BindServiceType(Type facadeType, Type[] serviceInterfaces, string componentName, BindingOptions options);
	}
}
