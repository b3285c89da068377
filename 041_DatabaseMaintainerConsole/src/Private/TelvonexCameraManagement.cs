/*
 * Supplies the Camera Management variant of TelvonexProduct by overriding its path, service-name
 * and caller members. Every path is built under TelvonexApplicationDataDirectory, so moving that
 * base folder moves them all.
 */
using DatabaseMaintenance;
using System.IO;

namespace DatabaseMaintainerConsole.Private
{
    internal class TelvonexCameraManagement : TelvonexProduct
    {
        /// <summary>
        /// Server data folder, kept apart from DataDirectory. Each path is rebuilt from
        /// TelvonexApplicationDataDirectory on every access.
        /// </summary>
        public override string ServerDataDirectory => Path.Combine(TelvonexApplicationDataDirectory, "TELVONEX Camera Management Server");

        /// <summary>
        /// Derived from ServerDataDirectory, so renaming the server folder also moves the expected
        /// ACM.FDB location.
        /// </summary>
        public override string MainDbFilePath => Path.Combine(ServerDataDirectory, "ACM.FDB");

        public override string DatabaseMaintainerDirectory => Path.Combine(TelvonexApplicationDataDirectory, "TELVONEX Database Maintainer");

        public override string TelvonexService => "TELVONEX Camera Management";

        public override string DataDirectory => Path.Combine(TelvonexApplicationDataDirectory, "TELVONEX Camera Management");

        public override MaintenanceCaller MaintenanceCaller => MaintenanceCaller.TelvonexCameraManagementServer;

    }
}
