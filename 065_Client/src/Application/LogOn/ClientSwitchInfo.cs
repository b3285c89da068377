/*
 * Reports whether the client was started with the exact command-line argument "--switched", and
 * whether a given file version may be used with the installed product. IsSwitched is read once in
 * the constructor and afterwards can only be cleared.
 */
namespace Client.Application.LogOn
{
    using System;
    using System.Linq;
    using CA.Core;
    using CA.Core.ApplicationSettings;

    internal class ClientSwitchInfo : IClientSwitchInfo
    {
        private static readonly Version OldestCompatibleAcsVersion = new Version("5.0");
        private readonly IProductInformation productInformation;

        public ClientSwitchInfo(IProductInformation productInformation)
        {
            this.productInformation = productInformation;
            // Contains matches each argument exactly and case-sensitively, including the first
            // one, which is the executable path.
            this.IsSwitched = Environment.GetCommandLineArgs().Contains("--switched");
        }
        
        public bool IsSwitched { get; private set; }
        
        /// <summary>
        /// Clears the flag for the rest of the process; nothing here sets it back to true.
        /// </summary>
        public void SetIsNotSwitched()
        {
            this.IsSwitched = false;
        }

        /// <summary>
        /// Compatible only if the installed product is PribeVo and the version is at
        /// least 5.0; for example, 4.9 fails and 5.0 passes.
        /// </summary>
        public bool IsCompatible(Version acsFileVersion)
        {
            return (this.productInformation.TelvonexProduct == TelvonexProduct.PribeVo) &&
                   (acsFileVersion >= OldestCompatibleAcsVersion);
        }
    }
}
