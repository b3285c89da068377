/*
 * Turns an error XML string into a SoapFault object.
 */
namespace Telvonex.Onvif.Common.ServiceCommunication.Private {
    interface IOnvifXmlErrorParser {
        SoapFault Parse(string onvifErrorXml);
    }
}
