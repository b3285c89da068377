using Telvonex.Core.DependencyInjection;
using CA.Core.ApplicationSettings;

namespace AcmConfig.ApplicationSettings {
    /// <summary>
    /// One shared instance; the port never changes, so every consumer listens on the same port.
    /// </summary>
    [SingleInstance]
    public class AcmUpgradeStatusConfig : IUpgradeStatusConfig {
        /// <summary>
        /// The Port of the ACM UDP Service which is used to track the UpgradeStatus of the ACM Unit.
        /// </summary>
        public int UdpPort {
            // Fixed value; changing it here changes the listening port for the whole application.
            get { return 15157; }
        }
    }
}
