namespace WindowsClientApi.Common.IpcRemoteFacades.Acs
{
  public class AcsAdminIpcInterfaces : WellKnownObjects.IpcInterfaceHelpers.Admin.IAdminIpcInterfaces
  {
    public static readonly string DefaultPortName = "ACSAdmin";
    public static readonly string DefaultAdminInterfaceName = "74CEE5A4-8BAB-486b-8F32-02B0B52FC787";

    private static readonly string IpcPrefix = "ipc://";

    public string PortName { get; private set; }

    public string AdminInterfaceName
    {
      // Always returns the static default, whatever the instance.
      get { return DefaultAdminInterfaceName; }
    }

    public string FullAdminInterface
    {
      get { return CombineChannelAndInterfaceName( PortName, AdminInterfaceName ); }
    }

    public AcsAdminIpcInterfaces()
    {
      PortName = DefaultPortName;
    }

    /// <summary>
    /// Concatenates the parts as given, with no escaping or checks for empty names.
    /// </summary>
    private static string CombineChannelAndInterfaceName( string serverPortName, string interfaceName )
    {
      return IpcPrefix + serverPortName + "/" + interfaceName;
    }
  }

  /// <summary>
  /// Its three interfaces share one port, so each address differs only in the part after the slash.
  /// </summary>
  public class AcsServerIpcInterfaces : IAcsServerIpcInterfaces
  {
    public static readonly string DefaultPortName = "83673337b8504f6fbb77c4fa6c25c167";
    public static readonly string BackupInterfaceName = "backup";
    public static readonly string LicenseInterfaceName = "license";
    public static readonly string StatusInterfaceName = "status";

    private static readonly string IpcPrefix = "ipc://";

    public string PortName { get; private set; }

    public string BackupInterface
    {
      get { return CombineChannelAndInterfaceName( PortName, BackupInterfaceName ); }
    }

    public string LicenseInterface
    {
      get { return CombineChannelAndInterfaceName( PortName, LicenseInterfaceName ); }
    }

    public string AcsStatusInterface
    {
      get { return CombineChannelAndInterfaceName( PortName, StatusInterfaceName ); }
    }

    public AcsServerIpcInterfaces()
    {
      PortName = DefaultPortName;
    }

    /// <summary>
    /// A separate copy of the same joining rule as the admin class: prefix, port, a slash, then the
    /// interface.
    /// </summary>
    private static string CombineChannelAndInterfaceName( string serverPortName, string interfaceName )
    {
      return IpcPrefix + serverPortName + "/" + interfaceName;
    }
  }
}
