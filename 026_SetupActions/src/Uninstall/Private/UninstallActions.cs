/*
 * Removes registry data for the uninstalled components while keeping persistent telemetry values.
 * Run reads a component list from the second argument and cleans up the server and then the client
 * registry for the components it contains. Each cleanup goes through CleanUpRegistry, which reads
 * the product's persistent telemetry values, runs the deletion delegate, and then writes those
 * values back. Run returns 0 on success, 1 when the arguments are missing or invalid, and 2 when a
 * non-fatal exception stops the cleanup.
 */
using System;
using System.Linq;

using CA.Core;
using CA.Core.RegistryAccess;
using CA.Core.Telemetering;

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

using Microsoft.Win32;

namespace SetupActions.Uninstall.Private
{
     /// <summary>
     /// Executes custom actions used when uninstalling.
     /// </summary>
     internal class UninstallActions : IUninstallActions
     {
          private readonly IRegistryAccessorFactory registryAccessorFactory;
          private readonly IKnownRegistryPaths knownRegistryPaths;
          private readonly IKnownRegistryKeys knownRegistryKeys;
          private readonly ITelemetryRegistryIO telemetryRegistryIO;

          /// <summary>
          /// Initializes a new instance of the <see cref="UninstallActions"/> class. Prevents a default instance of the
          /// <see cref="UninstallActions"/> class from being created.
          /// </summary>
          public UninstallActions(IRegistryAccessorFactory registryAccessorFactory, IKnownRegistryPaths knownRegistryPaths, IKnownRegistryKeys knownRegistryKeys, ITelemetryRegistryIO telemetryRegistryIO)
          {
               Parameter.RequiresNotNull(registryAccessorFactory);
               this.registryAccessorFactory = registryAccessorFactory;
               this.knownRegistryPaths = knownRegistryPaths;
               this.knownRegistryKeys = knownRegistryKeys;
               this.telemetryRegistryIO = telemetryRegistryIO;
          }

          /// <summary>
          /// Runs the uninstall actions.
          /// </summary>
          /// <param name="arguments">The arguments passed to the application.</param>
          /// <returns>A Windows exit code which indicates the status of the action(s).</returns>
          public int Run(string[] arguments)
          {
               // Only arguments[1] is read, as the component list. The length check runs first so
               // that indexing is in range: a call with a single argument returns 1 before
               // anything is parsed.
               if (arguments.Length < 2 || !ComponentsHelper.IsComponentList(arguments[1]))
               {
                    return 1;
               }

               var components = ComponentsHelper.ToComponentList(arguments[1]);
               try
               {
                    // Server cleanup runs before client cleanup. If both components are listed and
                    // the server step throws, the client registry is not touched.
                    if (components.Contains(KnownComponentNames.ServerApplication))
                    {
                         CleanUpRegistry(TelvonexProductType.Server, CleanUpServerRegistry);
                    }

                    if (components.Contains(KnownComponentNames.ClientApplication))
                    {
                         CleanUpRegistry(TelvonexProductType.Client, CleanUpClientRegistry);
                    }
               }
               catch (Exception exception) when (exception.IsNotFatal())
               {
                    // Only exceptions for which IsNotFatal is true are caught here. Any other
                    // exception propagates out of Run.
                    Log.Error("Failed while performing uninstall actions. {0}", exception);
                    return 2;
               }

               return 0;
          }

          /// <summary>
          /// The order is required: the deletion delegate may remove the keys that hold the
          /// telemetry values, so they are read first and rewritten after. If the delegate throws,
          /// the restore step is skipped and the exception reaches Run's handler.
          /// </summary>
          private void CleanUpRegistry(TelvonexProductType productType, Action cleanUpRegistry)
          {
               Log.Info("Backing up persistent telemetry registry values");
               var persistentTelemetryValues = telemetryRegistryIO.GetPersistentValues(productType);
               cleanUpRegistry.Invoke();
               Log.Info("Restoring persistent telemetry registry values");
               telemetryRegistryIO.SetPersistentValues(productType, persistentTelemetryValues);
          }

          private void CleanUpClientRegistry()
          {
               Log.Info("Cleaning up client registry");

               // Four accessors cover the same client base path from two sources: the ones made by
               // CreateLocal64 and CreateLocal32, and the current-user hive. Each source is opened
               // in both the 64-bit and 32-bit registry views.
               var clientBAccessorLocal64 = registryAccessorFactory.CreateLocal64(knownRegistryPaths.ClientBasePath);
               var clientBAccessorLocalCurrentUser64 = registryAccessorFactory.Create(RegistryHive.CurrentUser, RegistryView.Registry64, knownRegistryPaths.ClientBasePath);
               var clientBAccessorLocal32 = registryAccessorFactory.CreateLocal32(knownRegistryPaths.ClientBasePath);
               var clientBAccessorLocalCurrentUser32 = registryAccessorFactory.Create(RegistryHive.CurrentUser, RegistryView.Registry32, knownRegistryPaths.ClientBasePath);
               // delete 32-bit hive
               clientBAccessorLocal32.DeleteRootKey();
               // delete 64-bit hive
               clientBAccessorLocal64.DeleteRootKey();
               // delete user 32-bit hive
               clientBAccessorLocalCurrentUser32.DeleteRootKey();
               // delete user 64-bit hive
               clientBAccessorLocalCurrentUser64.DeleteRootKey();

               Log.Info("Finished cleaning up client registry");
          }

          private void CleanUpServerRegistry()
          {
               Log.Info("Cleaning up server registry");

               // Unlike the client cleanup, only the accessors from CreateLocal64 and
               // CreateLocal32 are used here. No current-user hive is cleaned.
               var serverBAccessorLocal64 = registryAccessorFactory.CreateLocal64(knownRegistryPaths.ServerBasePath);
               var serverBAccessorLocal32 = registryAccessorFactory.CreateLocal32(knownRegistryPaths.ServerBasePath);

               Log.Info("Deleting root keys '{0}'.", knownRegistryPaths.ServerBasePath);
               serverBAccessorLocal32.DeleteRootKey();
               serverBAccessorLocal64.DeleteRootKey();

               // This key comes from knownRegistryKeys rather than the base paths. It is deleted
               // only through the 64-bit view.
               var accessor = registryAccessorFactory.CreateLocal64(knownRegistryKeys.ServerUpdateAgentDeployment);
               Log.Info("Deleting ACS Deployment in Example Update Service '{0}'", knownRegistryKeys.ServerUpdateAgentDeployment);
               accessor.DeleteRootKey();

               Log.Info("Finished cleaning up server registry");
          }
     }
}
