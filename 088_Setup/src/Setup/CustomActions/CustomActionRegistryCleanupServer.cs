/*
 * Entry point for server registry cleanup: it resolves a factory from the DependencyInjection
 * container, builds an IRegistryCleanupServer for this session and returns the ActionResult of its
 * Cleanup.
 */
using System;

using Setup.CustomActions.RegistryCleanup;

using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    public static class CustomActionRegistryCleanupServer
    {
        [CustomAction]
        public static ActionResult RegistryCleanupServer(Session session)
        {
            var registryCleanup = DependencyInjection.Instance.Resolve<Func<Session, IRegistryCleanupServer>>();

            return registryCleanup.Invoke(session).Cleanup();
        }
    }
}
