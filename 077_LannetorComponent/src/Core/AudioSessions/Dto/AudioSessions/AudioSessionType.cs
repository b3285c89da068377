/*
 * Transport kinds, serialized to JSON as member names, so renaming a member changes its JSON form.
 */
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.AudioSessions.Dto.AudioSessions;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum AudioSessionType
{
    HTTP,
    RTP,
    SIP,
    WS
}
