/*
 * Removes registry keys of the client and server components named in the second command-line
 * argument. Unlike the install path, accessors are built from the factory on each cleanup call, so
 * every registry view can be reached. Server keys are removed before client keys. Run returns 0 on
 * success, 1 on bad arguments and 2 when a non-fatal exception stops the cleanup.
 */
using Telvonex.Core.Contracts;
using CA.Core.RegistryAccess;
using Telvonex.Core.Logging;
using Microsoft.Win32;
using System;
using System.Linq;

namespace SetupActions.Uninstall
{
    public class UninstallActions
    {
        private readonly IRegistryAccessorFactory registryAccessorFactory;
        private readonly IKnownRegistryPaths knownRegistryPaths;

        public UninstallActions(
            IRegistryAccessorFactory registryAccessorFactory,
            IKnownRegistryPaths knownRegistryPaths)
        {
            Parameter.RequiresNotNull(registryAccessorFactory);

            this.registryAccessorFactory = registryAccessorFactory;
            this.knownRegistryPaths = knownRegistryPaths;
        }

        public int Run(string[] arguments)
        {
            // Only two entries are needed because no language is read on uninstall; this rejection
            // is returned without logging.
            if (arguments.Length < 2 || !ComponentsHelper.IsComponentList(arguments[1]))
            {
                return 1;
            }

            var componentsToRemove = ComponentsHelper.ToComponentList(arguments[1]);

            try
            {
                // If server cleanup throws, the client cleanup below is skipped and the method
                // returns 2.
                if (componentsToRemove.Contains(KnownComponentNames.ServerApplication))
                {
                    Log.Info("Clean up server registry");
                    CleanUpServerRegistry();
                }

                if (componentsToRemove.Contains(KnownComponentNames.ClientApplication))
                {
                    Log.Info("Clean up client registry");
                    CleanUpClientRegistry();
                }
            }
            catch (Exception error) when (error.IsNotFatal())
            {
                Log.Error("Failed while performing uninstall actions. {0}", error);
                return 2;
            }

            return 0;
        }

        /// <summary>
        /// Deletes the client base path root key in four places: the two local accessors and the
        /// current-user hive, each in both the 32-bit and 64-bit registry views.
        /// </summary>
        private void CleanUpClientRegistry()
        {
            var machineLocal64Registry = registryAccessorFactory.CreateLocal64(knownRegistryPaths.ClientBasePath);
            var userRegistryAccessor = registryAccessorFactory.Create(RegistryHive.CurrentUser, RegistryView.Registry64, knownRegistryPaths.ClientBasePath);
            var machineLocal32Registry = registryAccessorFactory.CreateLocal32(knownRegistryPaths.ClientBasePath);
            var userRegistryAccessor32 = registryAccessorFactory.Create(RegistryHive.CurrentUser, RegistryView.Registry32, knownRegistryPaths.ClientBasePath);

            // Deletes run in sequence, so an exception from one leaves the keys after it in place.
            machineLocal32Registry.DeleteRootKey();
            machineLocal64Registry.DeleteRootKey();
            userRegistryAccessor32.DeleteRootKey();
            userRegistryAccessor.DeleteRootKey();
        }

        /// <summary>
        /// Server cleanup covers only the two local accessors in the 32-bit and 64-bit views; no
        /// current-user keys are touched.
        /// </summary>
        private void CleanUpServerRegistry()
        {
            var machineLocal64Registry = registryAccessorFactory.CreateLocal64(knownRegistryPaths.ServerBasePath);
            var machineLocal32Registry = registryAccessorFactory.CreateLocal32(knownRegistryPaths.ServerBasePath);

            Log.Info("Deleting root keys '{0}'.", knownRegistryPaths.ServerBasePath);
            machineLocal32Registry.DeleteRootKey();
            machineLocal64Registry.DeleteRootKey();
        }
    }
}
