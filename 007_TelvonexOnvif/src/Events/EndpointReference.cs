/*
 * Immutable address of a subscription endpoint: a Uri plus the list of reference parameters that
 * go with it, both stored exactly as the constructor receives them.
 */
using System;
using System.Collections.Generic;
namespace Telvonex.Onvif.Events
{
    public class EndpointReference
    {
        public EndpointReference(Uri endpointAddress, IReadOnlyList<EndpointReferenceParameter> referenceParameters)
        {
            EndpointAddress = endpointAddress;
            ReferenceParameters = referenceParameters;
        }

        public Uri EndpointAddress { get; }
        public IReadOnlyList<EndpointReferenceParameter> ReferenceParameters { get; }
    }
}
