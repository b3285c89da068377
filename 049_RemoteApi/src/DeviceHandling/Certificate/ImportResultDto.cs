/*
 * Outcome of a certificate import, returned by both import calls. Each member serializes by its
 * name, so Ok and Success are separate values on the wire.
 */
using System.Runtime.Serialization;


namespace WindowsClientApi.DeviceHandling.Certificate
{
    [DataContract]
    public enum ImportResultDto
    {
        [EnumMember]
        Ok,

        [EnumMember]
        InvalidPassword,
        
        [EnumMember]
        FormatError,
        [EnumMember] InvalidFileFormat,
        [EnumMember] Success,
        [EnumMember] UnsupportedFileFormat,
    }
}
