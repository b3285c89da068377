namespace Telvonex.Onvif.Common.ServiceCommunication.Private;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using Telvonex.Core.Contracts;

/// <summary>
/// Turns a SOAP 1.2 error response into a SoapFault; only elements in the SOAP 1.2 envelope
/// namespace are matched.
/// </summary>
internal class OnvifXmlErrorParser : IOnvifXmlErrorParser
{
	private static readonly XNamespace SoapNamespace = "http://www.w3.org/2003/05/soap-envelope";

	/// <summary>
	/// Returns null when the document holds no Fault element; only the first Fault found is used.
	/// </summary>
	public SoapFault Parse(string onvifErrorXml)
	{
		try
		{
			//Error XML can have various forms, but we are only interested in SOAP Fault body.
			return XDocument
				.Parse(onvifErrorXml)
				.Descendants(SoapNamespace + "Fault")
				.Select(ParseSoapFault)
				.FirstOrDefault();
		}
		catch (XmlException ex)
		{
			// Only malformed XML is wrapped here; missing Reason or Code throws OnvifException
			// directly from ParseSoapFault.
			throw new OnvifException("Failed to parse error XML.", ex);
		}
	}

	private static SoapFault ParseSoapFault(XElement faultItem)
	{
		var reasonElement = GetElement(faultItem, "Reason", "Text");
		if (reasonElement == null)
		{
			throw new OnvifException("Mandatory SOAP Fault Reason is missing.");
		}
		var reason = (string)reasonElement;

		var codeElement = GetElement(faultItem, "Code", "Value");
		if (codeElement == null)
		{
			throw new OnvifException("SOAP Fault code is missing.");
		}

		//The detail field is not checked because it is optional..
		var detailsElement = GetElement(faultItem, "Detail");

		var subcodeElement = GetElement(faultItem, "Code", "Subcode", "Value");
		var subSubcodeElement = GetElement(faultItem, "Code", "Subcode", "Subcode", "Value");

		return new SoapFault(
			ExtractSoapFaultCode(codeElement),
			ExtractSoapFaultCode(subcodeElement),
			ExtractSoapFaultCode(subSubcodeElement),
			reason,
			ExtractDetails(detailsElement)
		);
	}

	/// <summary>
	/// Splits "prefix:name" at the first colon; an unknown prefix leaves the namespace null, and
	/// text without a colon is returned untrimmed.
	/// </summary>
	private static SoapFaultCode ExtractSoapFaultCode(XElement element)
	{
		if (element == null) return null;

		//If no namespace associated (or invalid), leave it to be null.
		var result = (string)element;
		string faultCodeNamespace = null;

		//SOAP Fault Value *can* be defined with a namespace prefix, but it's optional.
		//Parse the namespace prefix out if it's present.
		var namespaceSeparatorIndex = result.IndexOf(':', StringComparison.Ordinal);
		if (namespaceSeparatorIndex > -1)
		{
			//Trim out the namespace from the content between nodes, and determine the resolved namespace.
			var namespacePrefix = result.Substring(0, namespaceSeparatorIndex);
			result = result.Substring(namespaceSeparatorIndex + 1).Trim();
			// The prefix is resolved against the Value element's in-scope declarations, so it must
			// be declared on it or an ancestor.
			faultCodeNamespace = element.GetNamespaceOfPrefix(namespacePrefix)?.ToString();
		}

		return new SoapFaultCode(result, faultCodeNamespace);
	}

	private static Dictionary<string, string> ExtractDetails(XElement element)
	{
		var details = new Dictionary<string, string>();

		if (element == null) return null;

		foreach (var el in element.Elements())
		{
			if (el.NodeType != XmlNodeType.Element)
			{
				details.Add(el.Name.LocalName, el.Value);
			}
			else
			{
				//Clone the XElement so, it's possible to lift namespaces from deeper branch
				var clonedElement = XElement.Parse(el.ToString());
				if (clonedElement.HasElements)
				{
					var child = ExtractDetails(clonedElement);

					//Append the child items to the collected details
					details = details.Concat(child).ToDictionary(x => x.Key, y => y.Value);
				}
				else
				{
					var localName = clonedElement.Name.LocalName;
					// Entries are keyed by local name only; a repeated name throws
					// ArgumentException.
					details.Add(localName, clonedElement.Value);
				}
			}
		}

		return details;
	}

	/// <summary>
	/// Walks direct children in the SOAP namespace one step per name; returns null as soon as a
	/// step is missing.
	/// </summary>
	private static XElement GetElement(XElement element, params string[] elementNames)
	{
		var result = element;

		foreach (var elementName in elementNames)
		{
			if (result == null)
			{
				return null;
			}

			result = result.Element(SoapNamespace + elementName);
		}

		return result;
	}
}
