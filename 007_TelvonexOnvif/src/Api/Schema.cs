// ONVIF schema types (http://www.onvif.org/ver10/schema) that the services of this assembly use,
// written from their calls in the layout svcutil gives them.
namespace Telvonex.Onvif.Api {
    using System.Xml;
    using System.Xml.Serialization;

    internal static class Ns {
        public const string Schema = "http://www.onvif.org/ver10/schema";
        public const string Device = "http://www.onvif.org/ver10/device/wsdl";
        public const string Media = "http://www.onvif.org/ver10/media/wsdl";
        public const string DeviceIO = "http://www.onvif.org/ver10/deviceIO/wsdl";
        public const string Ptz = "http://www.onvif.org/ver20/ptz/wsdl";
        public const string Imaging = "http://www.onvif.org/ver20/imaging/wsdl";
        public const string Events = "http://www.onvif.org/ver10/events/wsdl";
        public const string Wsnt = "http://docs.oasis-open.org/wsn/b-2";
        public const string Analytics = "http://www.onvif.org/ver20/analytics/wsdl";
    }

    [XmlType(Namespace = Ns.Schema)] public partial class DeviceEntity { [XmlAttribute] public string token; }
    [XmlType(Namespace = Ns.Schema)] public partial class ConfigurationEntity { public string Name; public int UseCount; [XmlAttribute] public string token; }
    [XmlType(Namespace = Ns.Schema)] public partial class IntRectangle { [XmlAttribute] public int x; [XmlAttribute] public int y; [XmlAttribute] public int width; [XmlAttribute] public int height; }
    [XmlType(Namespace = Ns.Schema)] public partial class IntRectangleRange { public IntRange XRange; public IntRange YRange; public IntRange WidthRange; public IntRange HeightRange; }
    [XmlType(Namespace = Ns.Schema)] public partial class IntRange { public int Min; public int Max; }
    [XmlType(Namespace = Ns.Schema)] public partial class FloatRange { public float Min; public float Max; }
    [XmlType(Namespace = Ns.Schema)] public partial class VideoResolution { public int Width; public int Height; }
    [XmlType(Namespace = Ns.Schema)] public partial class VideoRateControl { public int FrameRateLimit; public int EncodingInterval; public int BitrateLimit; }
    [XmlType(Namespace = Ns.Schema)] public enum VideoEncoding { JPEG, MPEG4, H264 }
    [XmlType(Namespace = Ns.Schema)] public enum AudioEncoding { G711, G726, AAC }
    [XmlType(Namespace = Ns.Schema)] public enum Mpeg4Profile { SP, ASP }
    [XmlType(Namespace = Ns.Schema)] public enum H264Profile { Baseline, Main, Extended, High }
    [XmlType(Namespace = Ns.Schema)] public enum RotateMode { OFF, ON, AUTO }
    [XmlType(Namespace = Ns.Schema)] public enum IPType { IPv4, IPv6 }
    [XmlType(Namespace = Ns.Schema)] public partial class Mpeg4Configuration { public int GovLength; public Mpeg4Profile Mpeg4Profile; }
    [XmlType(Namespace = Ns.Schema)] public partial class H264Configuration { public int GovLength; public H264Profile H264Profile; }
    [XmlType(Namespace = Ns.Schema)] public partial class IPAddress { public IPType Type; public string IPv4Address; public string IPv6Address; }
    [XmlType(Namespace = Ns.Schema)] public partial class MulticastConfiguration { public IPAddress Address; public int Port; public int TTL; public bool AutoStart; [XmlAnyElement] public XmlElement[] Any; [XmlAnyAttribute] public XmlAttribute[] AnyAttr; }
    [XmlType(Namespace = Ns.Schema)] public partial class Rotate { public RotateMode Mode; public int Degree; [XmlIgnore] public bool DegreeSpecified; }
    [XmlType(Namespace = Ns.Schema)] public partial class VideoSourceConfigurationExtension { public Rotate Rotate; [XmlAnyElement] public XmlElement[] Any; }
    [XmlType(Namespace = Ns.Schema)] public partial class VideoSourceConfiguration : ConfigurationEntity {
        public string SourceToken; public IntRectangle Bounds; [XmlAnyElement] public XmlElement[] Any; public VideoSourceConfigurationExtension Extension; [XmlAttribute] public string ViewMode; }
    [XmlType(Namespace = Ns.Schema)] public partial class VideoEncoderConfiguration : ConfigurationEntity {
        public VideoEncoding Encoding; public VideoResolution Resolution; public float Quality; public VideoRateControl RateControl;
        public Mpeg4Configuration MPEG4; public H264Configuration H264; public MulticastConfiguration Multicast; [XmlElement(DataType = "duration")] public string SessionTimeout;
        [XmlAnyElement] public XmlElement[] Any; [XmlAnyAttribute] public XmlAttribute[] AnyAttr; }
    [XmlType(Namespace = Ns.Schema)] public partial class AudioSourceConfiguration : ConfigurationEntity { public string SourceToken; }
    [XmlType(Namespace = Ns.Schema)] public partial class AudioEncoderConfiguration : ConfigurationEntity {
        public AudioEncoding Encoding; public int Bitrate; public int SampleRate; public MulticastConfiguration Multicast; [XmlElement(DataType = "duration")] public string SessionTimeout; }
    [XmlType(Namespace = Ns.Schema)] public partial class AudioOutputConfiguration : ConfigurationEntity { public string OutputToken; public string SendPrimacy; public int OutputLevel; }
    [XmlType(Namespace = Ns.Schema)] public partial class VideoOutputConfiguration : ConfigurationEntity { public string OutputToken; }
    [XmlType(Namespace = Ns.Schema)] public partial class Profile {
        public string Name; public VideoSourceConfiguration VideoSourceConfiguration; public AudioSourceConfiguration AudioSourceConfiguration;
        public VideoEncoderConfiguration VideoEncoderConfiguration; public AudioEncoderConfiguration AudioEncoderConfiguration; public PTZConfiguration PTZConfiguration;
        [XmlAttribute] public string token; [XmlAttribute] public bool @fixed; [XmlIgnore] public bool fixedSpecified; }
    [XmlType(Namespace = Ns.Schema)] public partial class VideoSource : DeviceEntity { public float Framerate; public VideoResolution Resolution; }
    [XmlType(Namespace = Ns.Schema)] public partial class AudioSource : DeviceEntity { public int Channels; }
    [XmlType(Namespace = Ns.Schema)] public partial class AudioOutput : DeviceEntity { }
    [XmlType(Namespace = Ns.Schema)] public partial class VideoOutput : DeviceEntity { public VideoResolution Resolution; }
    [XmlType(Namespace = Ns.Schema)] public partial class JpegOptions { [XmlElement("ResolutionsAvailable")] public VideoResolution[] ResolutionsAvailable; public IntRange FrameRateRange; public IntRange EncodingIntervalRange; }
    [XmlType(Namespace = Ns.Schema)] public partial class Mpeg4Options { [XmlElement("ResolutionsAvailable")] public VideoResolution[] ResolutionsAvailable; public IntRange GovLengthRange; public IntRange FrameRateRange; public IntRange EncodingIntervalRange; [XmlElement("Mpeg4ProfilesSupported")] public Mpeg4Profile[] Mpeg4ProfilesSupported; }
    [XmlType(Namespace = Ns.Schema)] public partial class H264Options { [XmlElement("ResolutionsAvailable")] public VideoResolution[] ResolutionsAvailable; public IntRange GovLengthRange; public IntRange FrameRateRange; public IntRange EncodingIntervalRange; [XmlElement("H264ProfilesSupported")] public H264Profile[] H264ProfilesSupported; }
    [XmlType(Namespace = Ns.Schema)] public partial class VideoEncoderConfigurationOptions { public IntRange QualityRange; public JpegOptions JPEG; public Mpeg4Options MPEG4; public H264Options H264; }
    [XmlType(Namespace = Ns.Schema)] public partial class RotateOptions { [XmlElement("Mode")] public RotateMode[] Mode; [XmlArrayItem("Items", IsNullable = false)] public int[] DegreeList; }
    [XmlType(Namespace = Ns.Schema)] public partial class VideoSourceConfigurationOptionsExtension { [XmlAnyElement] public XmlElement[] Any; public RotateOptions Rotate; }
    [XmlType(Namespace = Ns.Schema)] public partial class VideoSourceConfigurationOptions { public IntRectangleRange BoundsRange; [XmlElement("VideoSourceTokensAvailable")] public string[] VideoSourceTokensAvailable; public VideoSourceConfigurationOptionsExtension Extension; }
    [XmlType(Namespace = Ns.Schema)] public partial class AudioSourceConfigurationOptions { [XmlElement("InputTokensAvailable")] public string[] InputTokensAvailable; }
    [XmlType(Namespace = Ns.Schema)] public partial class AudioOutputConfigurationOptions { [XmlElement("OutputTokensAvailable")] public string[] OutputTokensAvailable; }
    [XmlType(Namespace = Ns.Schema)] public partial class VideoOutputConfigurationOptions { }
    [XmlType(Namespace = Ns.Schema)] public partial class MediaUri { [XmlElement(DataType = "anyURI")] public string Uri; public bool InvalidAfterConnect; public bool InvalidAfterReboot; [XmlElement(DataType = "duration")] public string Timeout; }
    [XmlType(Namespace = Ns.Schema)] public enum StreamType { [XmlEnum("RTP-Unicast")] RTPUnicast, [XmlEnum("RTP-Multicast")] RTPMulticast }
    [XmlType(Namespace = Ns.Schema)] public enum TransportProtocol { UDP, TCP, RTSP, HTTP }
    [XmlType(Namespace = Ns.Schema)] public partial class Transport { public TransportProtocol Protocol; public Transport Tunnel; }
    [XmlType(Namespace = Ns.Schema)] public partial class StreamSetup { public StreamType Stream; public Transport Transport; }

    // Capabilities and device management
    [XmlType(Namespace = Ns.Schema)] public enum CapabilityCategory { All, Analytics, Device, Events, Imaging, Media, PTZ }
    [XmlType(Namespace = Ns.Schema)] public partial class AnalyticsCapabilities { [XmlElement(DataType = "anyURI")] public string XAddr; public bool RuleSupport; public bool AnalyticsModuleSupport; }
    [XmlType(Namespace = Ns.Schema)] public partial class DeviceCapabilities { [XmlElement(DataType = "anyURI")] public string XAddr; }
    [XmlType(Namespace = Ns.Schema)] public partial class EventCapabilities { [XmlElement(DataType = "anyURI")] public string XAddr; public bool WSSubscriptionPolicySupport; public bool WSPullPointSupport; public bool WSPausableSubscriptionManagerInterfaceSupport; }
    [XmlType(Namespace = Ns.Schema)] public partial class ImagingCapabilities { [XmlElement(DataType = "anyURI")] public string XAddr; }
    [XmlType(Namespace = Ns.Schema)] public partial class MediaCapabilities { [XmlElement(DataType = "anyURI")] public string XAddr; }
    [XmlType(Namespace = Ns.Schema)] public partial class PTZCapabilities { [XmlElement(DataType = "anyURI")] public string XAddr; }
    [XmlType(Namespace = Ns.Schema)] public partial class CapabilitiesExtension { [XmlAnyElement] public XmlElement[] Any; }
    [XmlType(Namespace = Ns.Schema)] public partial class Capabilities {
        public AnalyticsCapabilities Analytics; public DeviceCapabilities Device; public EventCapabilities Events; public ImagingCapabilities Imaging;
        public MediaCapabilities Media; public PTZCapabilities PTZ; public CapabilitiesExtension Extension; }
    [XmlType(Namespace = Ns.Schema)] public partial class OnvifVersion { public int Major; public int Minor; }
    [XmlType(Namespace = Ns.Device)] public partial class Service { [XmlElement(DataType = "anyURI")] public string Namespace; [XmlElement(DataType = "anyURI")] public string XAddr; public ServiceCapabilities Capabilities; public OnvifVersion Version; }
    [XmlType(Namespace = Ns.Device)] public partial class ServiceCapabilities { [XmlAnyElement] public XmlElement Any; }
    [XmlType(Namespace = Ns.Schema)] public enum SetDateTimeType { Manual, NTP }
    [XmlType(Namespace = Ns.Schema)] public partial class Time { public int Hour; public int Minute; public int Second; }
    [XmlType(Namespace = Ns.Schema)] public partial class Date { public int Year; public int Month; public int Day; }
    [XmlType(Namespace = Ns.Schema)] public partial class DateTime { public Time Time; public Date Date; }
    [XmlType(Namespace = Ns.Schema)] public partial class TimeZone { public string TZ; }
    [XmlType(Namespace = Ns.Schema)] public partial class SystemDateTime { public SetDateTimeType DateTimeType; public bool DaylightSavings; public TimeZone TimeZone; public DateTime UTCDateTime; public DateTime LocalDateTime; }
    [XmlType(Namespace = Ns.Schema)] public enum NetworkHostType { IPv4, IPv6, DNS }
    [XmlType(Namespace = Ns.Schema)] public partial class NetworkHost { public NetworkHostType Type; public string IPv4Address; public string IPv6Address; public string DNSname; }
    [XmlType(Namespace = Ns.Schema)] public partial class NTPInformation { public bool FromDHCP; [XmlElement("NTPFromDHCP")] public NetworkHost[] NTPFromDHCP; [XmlElement("NTPManual")] public NetworkHost[] NTPManual; }
    [XmlType(Namespace = Ns.Schema)] public partial class NetworkGateway { [XmlElement("IPv4Address")] public string[] IPv4Address; [XmlElement("IPv6Address")] public string[] IPv6Address; }
    [XmlType(Namespace = Ns.Schema)] public partial class PrefixedIPv4Address { public string Address; public int PrefixLength; }
    [XmlType(Namespace = Ns.Schema)] public partial class IPv4NetworkInterfaceSetConfiguration { public bool Enabled; [XmlIgnore] public bool EnabledSpecified; [XmlElement("Manual")] public PrefixedIPv4Address[] Manual; public bool DHCP; [XmlIgnore] public bool DHCPSpecified; }
    [XmlType(Namespace = Ns.Schema)] public partial class NetworkInterfaceSetConfiguration { public bool Enabled; [XmlIgnore] public bool EnabledSpecified; public int MTU; [XmlIgnore] public bool MTUSpecified; public IPv4NetworkInterfaceSetConfiguration IPv4; }
    [XmlType(Namespace = Ns.Schema)] public partial class NetworkInterfaceInfo { public string Name; public string HwAddress; public int MTU; }
    [XmlType(Namespace = Ns.Schema)] public partial class NetworkInterface : DeviceEntity { public bool Enabled; public NetworkInterfaceInfo Info; }
    [XmlType(Namespace = Ns.Schema)] public enum UserLevel { Administrator, Operator, User, Anonymous, Extended }
    [XmlType(Namespace = Ns.Schema)] public partial class User { public string Username; public string Password; public UserLevel UserLevel; }
    [XmlType(Namespace = Ns.Schema)] public partial class NetworkProtocol { public string Name; public bool Enabled; [XmlElement("Port")] public int[] Port; }
    [XmlType(Namespace = Ns.Schema)] public partial class SupportInformation { public AttachmentData Binary; public string String; }
    [XmlType(Namespace = Ns.Schema)] public partial class SystemLog { public AttachmentData Binary; public string String; }
    [XmlType(Namespace = Ns.Schema)] public partial class AttachmentData { [XmlAnyElement] public XmlElement Include; }
    [XmlType(Namespace = Ns.Schema)] public enum SystemLogType { System, Access }
    [XmlType(Namespace = Ns.Schema)] public enum RelayMode { Monostable, Bistable }
    [XmlType(Namespace = Ns.Schema)] public enum RelayIdleState { closed, open }
    [XmlType(Namespace = Ns.Schema)] public enum RelayLogicalState { active, inactive }
    [XmlType(Namespace = Ns.Schema)] public partial class RelayOutputSettings { public RelayMode Mode; [XmlElement(DataType = "duration")] public string DelayTime; public RelayIdleState IdleState; }
    [XmlType(Namespace = Ns.Schema)] public partial class RelayOutput : DeviceEntity { public RelayOutputSettings Properties; }
    [XmlType(Namespace = Ns.Schema)] public enum DigitalIdleState { closed, open }
    [XmlType(Namespace = Ns.Schema)] public partial class DigitalInput : DeviceEntity { [XmlAttribute] public DigitalIdleState IdleState; [XmlIgnore] public bool IdleStateSpecified; }

    // PTZ
    [XmlType(Namespace = Ns.Schema)] public partial class Vector2D { [XmlAttribute] public float x; [XmlAttribute] public float y; [XmlAttribute(DataType = "anyURI")] public string space; }
    [XmlType(Namespace = Ns.Schema)] public partial class Vector1D { [XmlAttribute] public float x; [XmlAttribute(DataType = "anyURI")] public string space; }
    [XmlType(Namespace = Ns.Schema)] public partial class PTZSpeed { public Vector2D PanTilt; public Vector1D Zoom; }
    [XmlType(Namespace = Ns.Schema)] public partial class PTZVector { public Vector2D PanTilt; public Vector1D Zoom; }
    [XmlType(Namespace = Ns.Schema)] public partial class Space2DDescription { [XmlElement(DataType = "anyURI")] public string URI; public FloatRange XRange; public FloatRange YRange; }
    [XmlType(Namespace = Ns.Schema)] public partial class Space1DDescription { [XmlElement(DataType = "anyURI")] public string URI; public FloatRange XRange; }
    [XmlType(Namespace = Ns.Schema)] public partial class PanTiltLimits { public Space2DDescription Range; }
    [XmlType(Namespace = Ns.Schema)] public partial class ZoomLimits { public Space1DDescription Range; }
    [XmlType(Namespace = Ns.Schema)] public partial class PTZConfiguration : ConfigurationEntity { public string NodeToken; public PTZSpeed DefaultPTZSpeed; [XmlElement(DataType = "duration")] public string DefaultPTZTimeout; public PanTiltLimits PanTiltLimits; public ZoomLimits ZoomLimits; }
    [XmlType(Namespace = Ns.Schema)] public partial class PTZSpaces {
        [XmlElement("AbsolutePanTiltPositionSpace")] public Space2DDescription[] AbsolutePanTiltPositionSpace; [XmlElement("AbsoluteZoomPositionSpace")] public Space1DDescription[] AbsoluteZoomPositionSpace;
        [XmlElement("RelativePanTiltTranslationSpace")] public Space2DDescription[] RelativePanTiltTranslationSpace; [XmlElement("RelativeZoomTranslationSpace")] public Space1DDescription[] RelativeZoomTranslationSpace;
        [XmlElement("ContinuousPanTiltVelocitySpace")] public Space2DDescription[] ContinuousPanTiltVelocitySpace; [XmlElement("ContinuousZoomVelocitySpace")] public Space1DDescription[] ContinuousZoomVelocitySpace;
        [XmlElement("PanTiltSpeedSpace")] public Space1DDescription[] PanTiltSpeedSpace; [XmlElement("ZoomSpeedSpace")] public Space1DDescription[] ZoomSpeedSpace; }
    [XmlType(Namespace = Ns.Schema)] public partial class PTZNode : DeviceEntity { public string Name; public PTZSpaces SupportedPTZSpaces; public int MaximumNumberOfPresets; public bool HomeSupported; [XmlElement("AuxiliaryCommands")] public string[] AuxiliaryCommands; }
    [XmlType(Namespace = Ns.Schema)] public partial class PTZPreset { public string Name; public PTZVector PTZPosition; [XmlAttribute] public string token; }
    [XmlType(Namespace = Ns.Schema)] public partial class PTZStatus { public PTZVector Position; }
    [XmlType(Namespace = Ns.Schema)] public partial class PTZConfigurationOptions { public PTZSpaces Spaces; }
    [XmlType(Namespace = Ns.Schema)] public partial class PresetTour { public string Name; [XmlAttribute] public string token; }
    [XmlType(Namespace = Ns.Schema)] public partial class PTZPresetTourOptions { public bool AutoStart; }
    [XmlType(Namespace = Ns.Schema)] public enum PTZPresetTourOperation { Start, Stop, Pause, Extended }

    // Serial ports (DeviceIO)
    [XmlType(Namespace = Ns.Schema)] public partial class SerialPort : DeviceEntity { }
    [XmlType(Namespace = Ns.Schema)] public partial class SerialData { [XmlElement("Binary", typeof(byte[]), DataType = "base64Binary")] [XmlElement("String", typeof(string))] public object Item; }
    [XmlType(Namespace = Ns.Schema)] public partial class RelayOutputOptions { [XmlElement("Mode")] public RelayMode[] Mode; [XmlAttribute] public string token; }
}
