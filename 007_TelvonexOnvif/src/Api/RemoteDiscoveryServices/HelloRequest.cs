using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;

namespace Telvonex.Onvif.Api.RemoteDiscoveryServices
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName="Hello", WrapperNamespace="http://www.onvif.org/ver10/network/wsdl", IsWrapped=true)]
    internal class HelloRequest {
        
        [MessageBodyMember(Namespace="http://schemas.xmlsoap.org/ws/2004/08/addressing", Order=0)]
        [XmlElement(Namespace="http://schemas.xmlsoap.org/ws/2004/08/addressing")]
        public EndpointReferenceType1 EndpointReference;
        
        [MessageBodyMember(Namespace="http://schemas.xmlsoap.org/ws/2005/04/discovery", Order=1)]
        [XmlElement(Namespace="http://schemas.xmlsoap.org/ws/2005/04/discovery")]
        public string Types;
        
        [MessageBodyMember(Namespace="http://schemas.xmlsoap.org/ws/2005/04/discovery", Order=2)]
        [XmlElement(Namespace="http://schemas.xmlsoap.org/ws/2005/04/discovery")]
        public ScopesType Scopes;
        
        [MessageBodyMember(Namespace="http://schemas.xmlsoap.org/ws/2005/04/discovery", Order=3)]
        [XmlElement(Namespace="http://schemas.xmlsoap.org/ws/2005/04/discovery")]
        public string XAddrs;
        
        [MessageBodyMember(Namespace="http://schemas.xmlsoap.org/ws/2005/04/discovery", Order=4)]
        [XmlElement(Namespace="http://schemas.xmlsoap.org/ws/2005/04/discovery")]
        public uint MetadataVersion;
        
        [MessageBodyMember(Namespace="", Order=5)]
        [XmlAnyElement()]
        public System.Xml.XmlElement[] Any;
        
        [MessageBodyMember(Namespace="", Order=6)]
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        
        public HelloRequest() {
        }
        
        public HelloRequest(EndpointReferenceType1 EndpointReference, string Types, ScopesType Scopes, string XAddrs, uint MetadataVersion, XmlElement[] Any, System.Xml.XmlAttribute[] AnyAttr) {
            this.EndpointReference = EndpointReference;
            this.Types = Types;
            this.Scopes = Scopes;
            this.XAddrs = XAddrs;
            this.MetadataVersion = MetadataVersion;
            this.Any = Any;
            this.AnyAttr = AnyAttr;
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName="HelloResponse", WrapperNamespace="http://www.onvif.org/ver10/network/wsdl", IsWrapped=true)]
    internal class HelloResponse {
        
        [MessageBodyMember(Namespace="http://schemas.xmlsoap.org/ws/2004/08/addressing", Order=0)]
        [XmlElement(Namespace="http://schemas.xmlsoap.org/ws/2004/08/addressing")]
        public EndpointReferenceType1 EndpointReference;
        
        [MessageBodyMember(Namespace="", Order=1)]
        [XmlAnyElement()]
        public System.Xml.XmlElement[] Any;
        
        [MessageBodyMember(Namespace="", Order=2)]
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        
        public HelloResponse() {
        }
        
        public HelloResponse(EndpointReferenceType1 EndpointReference, XmlElement[] Any, System.Xml.XmlAttribute[] AnyAttr) {
            this.EndpointReference = EndpointReference;
            this.Any = Any;
            this.AnyAttr = AnyAttr;
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName="Bye", WrapperNamespace="http://www.onvif.org/ver10/network/wsdl", IsWrapped=true)]
    internal class ByeRequest {
        
        [MessageBodyMember(Namespace="http://schemas.xmlsoap.org/ws/2004/08/addressing", Order=0)]
        [XmlElement(Namespace="http://schemas.xmlsoap.org/ws/2004/08/addressing")]
        public EndpointReferenceType1 EndpointReference;
        
        [MessageBodyMember(Namespace="http://schemas.xmlsoap.org/ws/2005/04/discovery", Order=1)]
        [XmlElement(Namespace="http://schemas.xmlsoap.org/ws/2005/04/discovery")]
        public string Types;
        
        [MessageBodyMember(Namespace="http://schemas.xmlsoap.org/ws/2005/04/discovery", Order=2)]
        [XmlElement(Namespace="http://schemas.xmlsoap.org/ws/2005/04/discovery")]
        public ScopesType Scopes;
        
        [MessageBodyMember(Namespace="http://schemas.xmlsoap.org/ws/2005/04/discovery", Order=3)]
        [XmlElement(Namespace="http://schemas.xmlsoap.org/ws/2005/04/discovery")]
        public string XAddrs;
        
        [MessageBodyMember(Namespace="http://schemas.xmlsoap.org/ws/2005/04/discovery", Order=4)]
        [XmlElement(Namespace="http://schemas.xmlsoap.org/ws/2005/04/discovery")]
        public uint MetadataVersion;
        
        [MessageBodyMember(Namespace="", Order=5)]
        [XmlAnyElement()]
        public System.Xml.XmlElement[] Any;
        
        [MessageBodyMember(Namespace="", Order=6)]
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        
        public ByeRequest() {
        }
        
        public ByeRequest(EndpointReferenceType1 EndpointReference, string Types, ScopesType Scopes, string XAddrs, uint MetadataVersion, XmlElement[] Any, System.Xml.XmlAttribute[] AnyAttr) {
            this.EndpointReference = EndpointReference;
            this.Types = Types;
            this.Scopes = Scopes;
            this.XAddrs = XAddrs;
            this.MetadataVersion = MetadataVersion;
            this.Any = Any;
            this.AnyAttr = AnyAttr;
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName="ByeResponse", WrapperNamespace="http://www.onvif.org/ver10/network/wsdl", IsWrapped=true)]
    internal class ByeResponse {
        
        [MessageBodyMember(Namespace="http://schemas.xmlsoap.org/ws/2004/08/addressing", Order=0)]
        [XmlElement(Namespace="http://schemas.xmlsoap.org/ws/2004/08/addressing")]
        public EndpointReferenceType1 EndpointReference;
        
        [MessageBodyMember(Namespace="", Order=1)]
        [XmlAnyElement()]
        public System.Xml.XmlElement[] Any;
        
        [MessageBodyMember(Namespace="", Order=2)]
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        
        public ByeResponse() {
        }
        
        public ByeResponse(EndpointReferenceType1 EndpointReference, XmlElement[] Any, System.Xml.XmlAttribute[] AnyAttr) {
            this.EndpointReference = EndpointReference;
            this.Any = Any;
            this.AnyAttr = AnyAttr;
        }
    }
}
