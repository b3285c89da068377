namespace WindowsClientApi.Common.IpcRemoteFacades.Acm
{
  public class AcmAdminIpcInterfaces : WellKnownObjects.IpcInterfaceHelpers.Admin.IAdminIpcInterfaces
  {
    public static readonly string DefaultPortName = "E6ED1BB4-BF2E-11DF-93BD-56CADFD72085";
    public static readonly string DefaultAdminInterfaceName = "ACMAdmin";

    private static readonly string IpcPrefix = "ipc://";

    public string PortName { get; private set; }

    public string AdminInterfaceName
    {
      // Always returns the static default; unlike PortName, there is no per-instance value.
      get { return DefaultAdminInterfaceName; }
    }

    public string FullAdminInterface
    {
      get { return CombineChannelAndInterfaceName( PortName, AdminInterfaceName ); }
    }

    public AcmAdminIpcInterfaces()
    {
      PortName = DefaultPortName;
    }

    private static string CombineChannelAndInterfaceName( string serverPortName, string interfaceName )
    {
      return IpcPrefix + serverPortName + "/" + interfaceName;
    }
  }

  /// <summary>
  /// Exposes only a backup address, which shares this class's own port name, separate from the
  /// admin class's port.
  /// </summary>
  public class AcmServerIpcInterfaces : IAcmServerIpcInterfaces
  {
    public static readonly string DefaultPortName = "e82ad51a-19f6-4215-bd34-3c3ff4982a7e";
    public static readonly string BackupInterfaceName = "backup";

    private static readonly string IpcPrefix = "ipc://";

    public string PortName { get; private set; }

    public string BackupInterface
    {
      get { return CombineChannelAndInterfaceName( PortName, BackupInterfaceName ); }
    }

    public AcmServerIpcInterfaces()
    {
      PortName = DefaultPortName;
    }

    private static string CombineChannelAndInterfaceName( string serverPortName, string interfaceName )
    {
      return IpcPrefix + serverPortName + "/" + interfaceName;
    }
  }
}
