/*
 * Builds one process-wide container the first time Instance is read, registering all types from
 * the four named assemblies, and hands out services through Resolve. After that first build, every
 * call resolves from that same container.
 */
using Telvonex.DependencyInjection;

namespace Setup.CustomActions
{
    public class DependencyInjection
    {
        private static readonly object Lock = new object();
        // CA.Core and AcsConfig hold the registry, telemetry and password services the actions resolve.
        private static readonly string[] UsedAssemblyNames = {"Setup.CustomActions", "DatabaseManagement", "CA.Core", "AcsConfig"};
       
        private static DependencyInjection singleInstance;
        private readonly IContainer container;

        private DependencyInjection()
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblies(UsedAssemblyNames);
            container = builder.Build();
        }

        public static DependencyInjection Instance 
        {
            get
            {
                // The outer check lets calls after initialization return without taking the lock.
                // The inner check stops a thread that was waiting on the lock from building a
                // second container.
                if (singleInstance == null)
                {
                    lock (Lock)
                    {
                        if (singleInstance == null)
                        {
                            singleInstance = new DependencyInjection();
                        }
                    }
                }

                return singleInstance;
            }
        }

        public T Resolve<T>()
        {
            return container.Resolve<T>();
        }
    }
}
