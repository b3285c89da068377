/*
 * Concrete product whose directories sit under the shared application data folder, with service
 * name "PribeVo" and MaintenanceCaller.AcsSetup passed into the maintenance parameters.
 */
using System.IO;
using DatabaseMaintenance;

namespace DatabaseMaintainerConsole.Private;

internal sealed class PribeVo : TelvonexProduct
{
    /// <summary>
    /// Each path is recombined from TelvonexApplicationDataDirectory on every access rather than
    /// cached.
    /// </summary>
    public override string DatabaseMaintainerDirectory => Path.Combine(TelvonexApplicationDataDirectory, "TELVONEX Database Maintainer");

    public override string TelvonexService => "PribeVo";

    public override string DataDirectory => Path.Combine(TelvonexApplicationDataDirectory, "PribeVo");

    public override string ServerDataDirectory => Path.Combine(TelvonexApplicationDataDirectory, "PribeVo Server");

    public override MaintenanceCaller MaintenanceCaller => MaintenanceCaller.AcsSetup;
}
