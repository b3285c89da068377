/*
 * Stores a fault code's local name, checked non-null, with the namespace resolved from its prefix,
 * or null.
 */
namespace Telvonex.Onvif.Common.ServiceCommunication.Private;
using Telvonex.Core.Contracts;

internal class SoapFaultCode
{
	public SoapFaultCode(string name, string ns)
	{
		Parameter.RequiresNotNull(name);

		this.Name = name;
		this.Namespace = ns;
	}

	public string Name { get; }
	public string Namespace { get; }
}
