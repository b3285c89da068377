using System;

namespace WindowsClientApi.Common.Versions
{
    /// <summary>
    /// This interface identify a well known object that will provide the version
    /// of the current executable and the protocol version of the IPC 
    /// infrastructure
    /// </summary>
    public interface IProgramVersion
    {
        /// <summary>
        /// The property return the version of the executable
        /// </summary>
        Version FileVersion { get; }
        
        /// <summary>
        /// The property return the version of the IPC protocol level used to construct
        /// the accumulated version of all the existing SingleProgram
        /// </summary>
        Version ProtocolVersion { get; }
    }
}
