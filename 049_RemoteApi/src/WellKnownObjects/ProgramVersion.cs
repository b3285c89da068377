#region

using System;
using System.Diagnostics;
using System.Reflection;

#endregion

namespace WindowsClientApi.Common.Versions
{
  /// <summary>
  ///   Provides versioning of both the file
  ///   version and the protocol version.
  /// </summary>
  public sealed class ProgramVersion : IProgramVersion
  {
    #region Public Properties

    /// <summary>
    ///   The file version of the assembly
    /// </summary>
    public Version FileVersion
    {
      get
      {
        var fileVersion = new Version( FileVersionInfo.GetVersionInfo( Assembly.GetEntryAssembly( ).Location ).
                                         FileVersion );
        return new Version( fileVersion.Major, fileVersion.Minor, fileVersion.Build );
      }
    }

    /// <summary>
    ///   The version of the protocol, ie what functionality
    ///   the assembly supports
    /// </summary>
    public Version ProtocolVersion
    {
      get
      {
        // Reads the attribute from the assembly holding this class; indexing [0] throws if that
        // assembly carries no ProtocolVersionAttribute.
        var protocolVersionAttribute =
          Assembly.GetExecutingAssembly( ).GetCustomAttributes( typeof ( ProtocolVersionAttribute ),
                                                                false )[ 0 ] as ProtocolVersionAttribute;
        // The string must parse as a Version, for example "1.2.0", or the constructor throws.
        return new Version( protocolVersionAttribute.Version );
      }
    }
    #endregion
  }
}
