#region

using System;

#endregion

namespace WindowsClientApi.Common.Versions
{
  /// <summary>
  ///   A custom attribute for providing explicit but
  ///   non-timestamp protocol versions to an application
  ///   <remarks>
  ///     AssemblyVersionAttribute cannot be used since
  ///     it does not support the normal X.Y.Z version format
  ///   </remarks>
  /// </summary>
  [ AttributeUsage( AttributeTargets.Assembly, Inherited = false ) ]
  public sealed class ProtocolVersionAttribute : Attribute
  {
    #region Member Variables
    /// <summary>
    ///   The explicit protocol version
    /// </summary>
    private readonly string version;
    #endregion

    #region Constructors
    /// <summary>
    ///   The constructor for the attribute
    /// </summary>
    /// <param name="version">The protocol version</param>
    public ProtocolVersionAttribute( string version )
    {
      // Stored unparsed; ProgramVersion.ProtocolVersion turns it into a Version and fails there on
      // a malformed value.
      this.version = version;
    }
    #endregion

    #region Public Properties
    /// <summary>
    ///   The protocol version 
    /// </summary>
    public string Version
    {
      get { return version; }
    }
    #endregion
  }
}
