/*
 * Turns a SOAP fault into a System.ServiceModel FaultCode chain of up to three levels, copying the
 * name and namespace of each level. The innermost code is built first and passed as the subcode of
 * the level above it.
 */
using System.ServiceModel;
using Telvonex.Core.Contracts;

namespace Telvonex.Onvif.Common.ServiceCommunication.Private
{
    internal static class Converter
    {
        public static FaultCode ConvertToFaultCode(SoapFault soapFault)
        {
            Parameter.RequiresNotNull(soapFault, nameof(soapFault));

            // Without a subcode, SubSubCode is never read, even if it is set.
            if (soapFault.SubCode == null)
            {
                return ConvertToFaultCode(soapFault.Code);
            }

            if (soapFault.SubSubCode == null)
            {
                return ConvertToFaultCode(soapFault.Code, ConvertToFaultCode(soapFault.SubCode));
            }

            return ConvertToFaultCode(
                soapFault.Code,
                ConvertToFaultCode(
                    soapFault.SubCode,
                    ConvertToFaultCode(
                        soapFault.SubSubCode)));
        }

        private static FaultCode ConvertToFaultCode(
            SoapFaultCode faultCode, FaultCode subCode = null)
        {
            return new FaultCode(
                faultCode.Name,
                faultCode.Namespace,
                subCode);
        }
    }
}
