using WindowsClientApi.Common.Versions;

// The protocol version the contracts of this assembly speak; ProgramVersion and ProtocolVersion read it.
// Client and server built from this tree share it, so they are compatible (AcsVersions.AreCompatible).
[assembly: ProtocolVersion("1.0")]
