/*
 * Supplies the Device Manager variant of TelvonexProduct, with the same member layout as the
 * Camera Management class but its own server folder, data folder, service name and ADM.FDB
 * database file, all rooted in TelvonexApplicationDataDirectory.
 */
using DatabaseMaintenance;
using System.IO;

namespace DatabaseMaintainerConsole.Private
{
    internal class TelvonexDeviceManager : TelvonexProduct
    {
        public override string ServerDataDirectory => Path.Combine(TelvonexApplicationDataDirectory, "TELVONEX Device Manager Server");

        /// <summary>
        /// Resolves inside ServerDataDirectory, so it follows any change to that folder name.
        /// </summary>
        public override string MainDbFilePath => Path.Combine(ServerDataDirectory, "ADM.FDB");

        /// <summary>
        /// Same maintainer folder as TELVONEX Camera Management, so both products share one maintainer
        /// location.
        /// </summary>
        public override string DatabaseMaintainerDirectory => Path.Combine(TelvonexApplicationDataDirectory, "TELVONEX Database Maintainer");

        public override string TelvonexService => "TELVONEX Device Manager";

        public override string DataDirectory => Path.Combine(TelvonexApplicationDataDirectory, "TELVONEX Device Manager");

        public override MaintenanceCaller MaintenanceCaller => MaintenanceCaller.TelvonexCameraManagementServer;
    }
}
