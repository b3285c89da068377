/*
 * Carries one SOAP fault read by OnvifXmlErrorParser as read-only values: code, two nested
 * subcodes, reason text and flattened detail pairs.
 */
namespace Telvonex.Onvif.Common.ServiceCommunication.Private;

using System.Collections.Generic;

internal class SoapFault
{
	public SoapFault(SoapFaultCode code, SoapFaultCode subCode, SoapFaultCode subSubCode, string reason, Dictionary<string, string> details)
	{
		this.Code = code;
		this.SubCode = subCode;
		this.SubSubCode = subSubCode;
		this.Reason = reason;
		this.Details = details;
	}

	public SoapFaultCode Code { get; }
	public SoapFaultCode SubCode { get; }
	public SoapFaultCode SubSubCode { get; }
	public string Reason { get; }
	/// <summary>
	/// Null when the fault has no Detail element.
	/// </summary>
	public Dictionary<string, string> Details { get; }
}
