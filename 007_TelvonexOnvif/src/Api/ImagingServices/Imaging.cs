// ONVIF imaging service (http://www.onvif.org/ver20/imaging/wsdl): the types ImagingPort and its
// callers use, written from those calls in the layout svcutil gives them.
namespace Telvonex.Onvif.Api.ImagingServices {
    using System.Xml.Serialization;

    [XmlType(Namespace = Ns.Schema)] public partial class DeviceEntity { [XmlAttribute] public string token; }
    [XmlType(Namespace = Ns.Schema)] public partial class ConfigurationEntity { public string Name; public int UseCount; [XmlAttribute] public string token; }
    [XmlType(Namespace = Ns.Schema)] public partial class ExtensibleDocumented { public string Documentation; }
    [XmlType(Namespace = Ns.Schema)] public partial class MessageDescription : ExtensibleDocumented { [XmlAttribute] public bool IsProperty; }

    [XmlType(Namespace = Ns.Imaging)] public partial class Capabilities10 { [XmlAttribute] public bool ImageStabilization; }
    [XmlType(Namespace = Ns.Schema)] public enum AutoFocusMode { AUTO, MANUAL }
    [XmlType(Namespace = Ns.Schema)] public enum MoveStatus { IDLE, MOVING, UNKNOWN }
    [XmlType(Namespace = Ns.Schema)] public partial class FocusConfiguration20 {
        public AutoFocusMode AutoFocusMode; public float DefaultSpeed; [XmlIgnore] public bool DefaultSpeedSpecified;
        public float NearLimit; [XmlIgnore] public bool NearLimitSpecified; public float FarLimit; [XmlIgnore] public bool FarLimitSpecified; }
    [XmlType(Namespace = Ns.Schema)] public partial class WideDynamicRange20 { public WideDynamicMode Mode; public float Level; [XmlIgnore] public bool LevelSpecified; }
    [XmlType(Namespace = Ns.Schema)] public partial class ImagingSettings20 {
        public float Brightness; [XmlIgnore] public bool BrightnessSpecified; public float ColorSaturation; [XmlIgnore] public bool ColorSaturationSpecified;
        public float Contrast; [XmlIgnore] public bool ContrastSpecified; public FocusConfiguration20 Focus; public float Sharpness; [XmlIgnore] public bool SharpnessSpecified;
        public WideDynamicRange20 WideDynamicRange; }
    [XmlType(Namespace = Ns.Schema)] public partial class FocusOptions20 { [XmlElement("AutoFocusModes")] public AutoFocusMode[] AutoFocusModes; public FloatRange DefaultSpeed; public FloatRange NearLimit; public FloatRange FarLimit; }
    [XmlType(Namespace = Ns.Schema)] public partial class ImagingOptions20 { public FloatRange Brightness; public FloatRange ColorSaturation; public FloatRange Contrast; public FocusOptions20 Focus; public FloatRange Sharpness; }
    [XmlType(Namespace = Ns.Schema)] public partial class AbsoluteFocus { public float Position; public float Speed; [XmlIgnore] public bool SpeedSpecified; }
    [XmlType(Namespace = Ns.Schema)] public partial class RelativeFocus { public float Distance; public float Speed; [XmlIgnore] public bool SpeedSpecified; }
    [XmlType(Namespace = Ns.Schema)] public partial class ContinuousFocus { public float Speed; }
    [XmlType(Namespace = Ns.Schema)] public partial class FocusMove { public AbsoluteFocus Absolute; public RelativeFocus Relative; public ContinuousFocus Continuous; }
    [XmlType(Namespace = Ns.Schema)] public partial class AbsoluteFocusOptions { public FloatRange Position; public FloatRange Speed; }
    [XmlType(Namespace = Ns.Schema)] public partial class RelativeFocusOptions20 { public FloatRange Distance; public FloatRange Speed; }
    [XmlType(Namespace = Ns.Schema)] public partial class ContinuousFocusOptions { public FloatRange Speed; }
    [XmlType(Namespace = Ns.Schema)] public partial class MoveOptions20 { public AbsoluteFocusOptions Absolute; public RelativeFocusOptions20 Relative; public ContinuousFocusOptions Continuous; }
    [XmlType(Namespace = Ns.Schema)] public partial class FocusStatus20 { public float Position; public MoveStatus MoveStatus; public string Error; }
    [XmlType(Namespace = Ns.Schema)] public partial class ImagingStatus20 { public FocusStatus20 FocusStatus20; }
}
