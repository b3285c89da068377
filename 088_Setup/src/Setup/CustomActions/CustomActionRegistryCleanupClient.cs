/*
 * Entry point for client registry cleanup: it resolves a factory from the DependencyInjection
 * container, builds an IRegistryCleanupClient for this session and returns the ActionResult of its
 * Cleanup.
 */
using System;

using Setup.CustomActions.RegistryCleanup;

using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    public static class CustomActionRegistryCleanupClient
    {
        [CustomAction]
        public static ActionResult RegistryCleanupClient(Session session)
        {
            var registryCleanup = DependencyInjection.Instance.Resolve<Func<Session, IRegistryCleanupClient>>();

            return registryCleanup.Invoke(session).Cleanup();
        }
    }
}
