/*
 * The top folder of a frame tree, which differs from a plain folder only in the telemetry name it
 * reports, fixed at construction.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Views.Data;

public class RootViewFrame : FolderViewFrame
{
    public override ViewFrame CreateInstanceForClone() => new RootViewFrame(Id, Version, ServerId, TelemetryName);

    public RootViewFrame()
    {
        TelemetryName = "Root folder";
    }

    public RootViewFrame(int? id, int? version, ServerId serverId, string telemetryName):base(id, version, serverId)
    {
        // A telemetryName of "Server", for example, yields "Server root folder".
        TelemetryName = telemetryName + " root folder";
    }

    public override string TelemetryName { get; }
}
