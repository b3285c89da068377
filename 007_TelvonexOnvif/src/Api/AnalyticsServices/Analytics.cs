// ONVIF analytics service (http://www.onvif.org/ver20/analytics/wsdl): the message contracts and
// types the analytics and rule engine ports use, written from those calls in the layout svcutil
// gives them.
namespace Telvonex.Onvif.Api.AnalyticsServices {
    using System.ServiceModel;
    using System.Xml;
    using System.Xml.Serialization;

    [XmlType(Namespace = Ns.Analytics)] public partial class Capabilities9 { [XmlAttribute] public bool RuleSupport; [XmlAttribute] public bool AnalyticsModuleSupport; }
    [XmlType(Namespace = Ns.Schema)] public partial class SimpleItem { [XmlAttribute] public string Name; [XmlAttribute] public string Value; }
    [XmlType(Namespace = Ns.Schema)] public partial class ItemList { [XmlElement("SimpleItem")] public SimpleItem[] SimpleItem; }
    [XmlType(Namespace = Ns.Schema)] public partial class Config { public ItemList Parameters; [XmlAttribute] public string Name; [XmlAttribute] public XmlQualifiedName Type; }
    [XmlType(Namespace = Ns.Schema)] public partial class SupportedRules { [XmlElement("RuleContentSchemaLocation", DataType = "anyURI")] public string[] RuleContentSchemaLocation; [XmlAnyElement] public XmlElement[] Any; }
    [XmlType(Namespace = Ns.Schema)] public partial class SupportedAnalyticsModules { [XmlElement("AnalyticsModuleContentSchemaLocation", DataType = "anyURI")] public string[] AnalyticsModuleContentSchemaLocation; [XmlAnyElement] public XmlElement[] Any; }

    [MessageContract(WrapperName = "GetRules", WrapperNamespace = Ns.Analytics, IsWrapped = true)]
    public partial class GetRulesRequest {
        [MessageBodyMember(Namespace = Ns.Analytics, Order = 0)] public string ConfigurationToken;
    }
    [MessageContract(WrapperName = "GetAnalyticsModules", WrapperNamespace = Ns.Analytics, IsWrapped = true)]
    public partial class GetAnalyticsModulesRequest {
        [MessageBodyMember(Namespace = Ns.Analytics, Order = 0)] public string ConfigurationToken;
    }
    [MessageContract(WrapperName = "GetRulesResponse", WrapperNamespace = Ns.Analytics, IsWrapped = true)]
    public partial class GetRulesResponse {
        [MessageBodyMember(Namespace = Ns.Analytics, Order = 0)] [XmlElement("Rule")] public Config[] Rule;
    }
    [MessageContract(WrapperName = "GetAnalyticsModulesResponse", WrapperNamespace = Ns.Analytics, IsWrapped = true)]
    public partial class GetAnalyticsModulesResponse {
        [MessageBodyMember(Namespace = Ns.Analytics, Order = 0)] [XmlElement("AnalyticsModule")] public Config[] AnalyticsModule;
    }
    [MessageContract(WrapperName = "CreateRulesResponse", WrapperNamespace = Ns.Analytics, IsWrapped = true)]
    public partial class CreateRulesResponse {
    }
    [MessageContract(WrapperName = "DeleteRulesResponse", WrapperNamespace = Ns.Analytics, IsWrapped = true)]
    public partial class DeleteRulesResponse {
    }
    [MessageContract(WrapperName = "ModifyRulesResponse", WrapperNamespace = Ns.Analytics, IsWrapped = true)]
    public partial class ModifyRulesResponse {
    }
    [MessageContract(WrapperName = "CreateAnalyticsModulesResponse", WrapperNamespace = Ns.Analytics, IsWrapped = true)]
    public partial class CreateAnalyticsModulesResponse {
    }
    [MessageContract(WrapperName = "DeleteAnalyticsModulesResponse", WrapperNamespace = Ns.Analytics, IsWrapped = true)]
    public partial class DeleteAnalyticsModulesResponse {
    }
    [MessageContract(WrapperName = "ModifyAnalyticsModulesResponse", WrapperNamespace = Ns.Analytics, IsWrapped = true)]
    public partial class ModifyAnalyticsModulesResponse {
    }
}
