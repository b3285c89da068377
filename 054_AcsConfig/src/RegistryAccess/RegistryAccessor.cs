/*
 * Opens the product's registry root as an OldRegistryAccessor in either the local machine or the
 * current user hive. The path is built from the product's company and product names, and the
 * registry view is picked by the bitness of the operating system.
 */
using System;
using CA.Core.ApplicationSettings;
using CA.Core.RegistryAccess;
using CA.Core.RegistryAccess.Configuration;
using Microsoft.Win32;

namespace AcsConfig.RegistryAccess
{
    internal sealed class RegistryAccessor
    {
        private readonly IProductInformation productInformation;

        public RegistryAccessor(IProductInformation productInformation)
        {
            this.productInformation = productInformation;
        }

        public OldRegistryAccessor GetLocalMachineRoot()
        {
            var pathSegments = AcsClientRegistryKeys.GetLocalMachineRegistryPathSegments(this.productInformation.CompanyName, this.productInformation.ProductName);
            return new OldRegistryAccessor(RegistryHelper.OpenRegistryKey(RegistryHive.LocalMachine, DetermineRegistryView(), pathSegments, false), true);
        }

        public OldRegistryAccessor GetCurrentUserRoot()
        {
            var pathSegments = AcsClientRegistryKeys.GetLocalMachineRegistryPathSegments(this.productInformation.CompanyName, this.productInformation.ProductName);
            return new OldRegistryAccessor(RegistryHelper.CreateRegistryKey(RegistryHive.CurrentUser, DetermineRegistryView(), pathSegments), false);
        }

        public RegistryView DetermineRegistryView()
        {
            // The view follows the operating system, not the process: a 32-bit process on 64-bit
            // Windows still gets Registry64, so both builds address the same keys.
            return Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
        }
    }
}
