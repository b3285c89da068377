namespace CA.Core.ApplicationSettings
{
    /// <summary>The server's main port and the offsets of the other incoming ports from it.</summary>
    public interface IIncomingPortsSettings
    {
        int MainHttpPort { get; }
        int MainTcpPortOffset { get; }
        int PostgreSqlPortOffset { get; }
        int AcsApiMediaPortOffset { get; }
        int AcsApiWebServerPortOffset { get; }
        int WebProxyEndPointPortOffset { get; }
        int ComponentInternalPortsOffsetEnd { get; }
    }
}
