namespace Telvonex.Onvif.Api.DeviceIOServices
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "SetRelayOutputState", WrapperNamespace = "http://www.onvif.org/ver10/device/wsdl", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal partial class SetRelayOutputStateRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.onvif.org/ver10/device/wsdl", Order = 0)]
        public string RelayOutputToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://www.onvif.org/ver10/device/wsdl", Order = 1)]
        public RelayLogicalState LogicalState;

        public SetRelayOutputStateRequest()
        {
        }

        public SetRelayOutputStateRequest(string RelayOutputToken, RelayLogicalState LogicalState)
        {
            this.RelayOutputToken = RelayOutputToken;
            this.LogicalState = LogicalState;
        }
    }
}
