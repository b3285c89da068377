using System.Runtime.Serialization;

namespace WindowsClientApi.Services.OnScreenControl
{
    /// <summary>
    /// An on-screen control parameter sent as JSON under JsonKey (its value format in JsonVariableFormat).
    /// </summary>
    [DataContract]
    public class JsonToggleStateParameterDto : ParameterBaseDto
    {
    }
}
