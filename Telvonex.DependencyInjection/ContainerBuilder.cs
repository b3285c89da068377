using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Builder;
using Autofac.Core.Resolving.Pipeline;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection.Private;

namespace Telvonex.DependencyInjection
{
    /// <summary>
    /// Collects registrations and builds the container. Scanned classes are registered as themselves and as the
    /// interfaces they implement; [SingleInstance] classes are made once, the others anew for each resolve.
    /// Types the program names with ExcludedTypes are not handed out by the scan: a named class is left out, and no
    /// class is registered as a named interface (it stays registered as itself and its other interfaces; classes
    /// derived from a named class stay too). Types an AddIsExcluded rule picks are left out. The product the program says decides between [AcsOnly] and [AcmOnly]: a program that excludes
    /// [AcsOnly] types is ACM; otherwise [AcmOnly] types are left out.
    /// </summary>
    public class ContainerBuilder
    {
        private readonly Autofac.ContainerBuilder builder = new Autofac.ContainerBuilder();
        private readonly List<Type> excludedTypes = new List<Type>();
        private readonly List<Func<Type, bool>> isExcludedRules = new List<Func<Type, bool>>();
        private readonly List<Assembly> scannedAssemblies = new List<Assembly>();
        private readonly List<Action> registrations = new List<Action>();
        private Action<string, TimeSpan> constructionTimeoutHandler;

        public void ExcludedTypes(params Type[] types)
        {
            excludedTypes.AddRange(types);
        }

        public void AddIsExcluded(Func<Type, bool> isExcluded)
        {
            isExcludedRules.Add(isExcluded);
        }

        /// <summary>
        /// Scans the named assemblies. A name with no assembly present is logged and skipped.
        /// </summary>
        public void RegisterAllTypesInAssemblies(params string[] assemblyNames)
        {
            foreach (var assemblyName in assemblyNames)
            {
                var assembly = AssemblyFinder.Find(assemblyName);
                if (assembly == null)
                {
                    Log.Warn("Assembly {0} not found; its types are not registered", assemblyName);
                    continue;
                }

                RegisterAllTypesInAssembly(assembly);
            }
        }

        public void RegisterAllTypesInAssemblyOf<T>()
        {
            RegisterAllTypesInAssembly(typeof(T).Assembly);
        }

        public void Register<T>()
        {
            registrations.Add(() => RegisterType(typeof(T), IsSingleInstance(typeof(T))));
        }

        public void RegisterAsSingleInstance<T>()
        {
            registrations.Add(() => RegisterType(typeof(T), true));
        }

        public void RegisterAsSingleInstance<T>(T instance)
        {
            registrations.Add(() => builder.RegisterInstance((object)instance).As(typeof(T)).As(ServiceInterfaces(instance.GetType()).ToArray()).ExternallyOwned());
        }

        /// <summary>The provider is asked each time T is resolved.</summary>
        public void RegisterProvider<T>(Func<T> provider)
        {
            registrations.Add(() => builder.Register(context => provider()).As<T>().ExternallyOwned());
        }

        /// <summary>The handler is called every few seconds while a type is still being constructed.</summary>
        public void SubscribeToConstructionTimeout(Action<string, TimeSpan> handler)
        {
            constructionTimeoutHandler = handler;
        }

        public IContainer Build()
        {
            var excludeAcmOnly = !isExcludedRules.Any(rule => rule(typeof(AcsOnlyProbe)));

            var namingTheirService = new List<Type>();
            foreach (var assembly in scannedAssemblies)
            {
                foreach (var type in assembly.GetTypes())
                {
                    if (!IsRegistrable(type) || IsExcluded(type))
                        continue;
                    if (excludeAcmOnly && type.IsDefined(typeof(AcmOnlyAttribute), false))
                        continue;

                    if (type.GetCustomAttribute<SingleInstanceAttribute>(false)?.ServiceType != null)
                        namingTheirService.Add(type);
                    else
                        RegisterType(type, IsSingleInstance(type));
                }
            }

            // A class that names its service ([SingleInstance(typeof(IService))]) is what that service resolves to,
            // also where another scanned class implements it: it is registered after them.
            foreach (var type in namingTheirService)
                RegisterType(type, true);

            // Explicit registrations come after the scan, so they take precedence.
            foreach (var registration in registrations)
                registration();

            // The container hands out itself to the classes that take it (IContainer, IResolver).
            AutofacContainer container = null;
            builder.Register(context => container).As<IContainer>().As<IResolver>().ExternallyOwned();

            if (constructionTimeoutHandler != null)
                ConstructionTimeoutWatch.Attach(builder, constructionTimeoutHandler);

            container = new AutofacContainer(builder.Build());
            return container;
        }

        private void RegisterAllTypesInAssembly(Assembly assembly)
        {
            if (!scannedAssemblies.Contains(assembly))
                scannedAssemblies.Add(assembly);
        }

        private void RegisterType(Type type, bool singleInstance)
        {
            if (type.IsGenericTypeDefinition)
            {
                // An open generic class serves only the open generic interfaces that take its own type parameters.
                var services = ScannedServiceInterfaces(type)
                    .Where(i => i.IsGenericType && i.GetGenericArguments().SequenceEqual(type.GetGenericArguments()))
                    .Select(i => i.GetGenericTypeDefinition())
                    .ToArray();
                var generic = builder.RegisterGeneric(type).AsSelf().As(services).FindConstructorsWith(ConstructorFinder.Instance);
                if (singleInstance)
                    generic.SingleInstance();
                return;
            }

            var registration = builder.RegisterType(type).AsSelf().As(ScannedServiceInterfaces(type).ToArray()).FindConstructorsWith(ConstructorFinder.Instance);
            if (singleInstance)
                registration.SingleInstance();
        }

        /// <summary>
        /// The interfaces a class is registered as: all but IDisposable and the collection interfaces, which the
        /// container answers itself (IEnumerable&lt;T&gt; gives every registration of T).
        /// </summary>
        private static IEnumerable<Type> ServiceInterfaces(Type type)
        {
            return type.GetInterfaces().Where(i => i != typeof(IDisposable)
                && i.Namespace != "System.Collections"
                && i.Namespace != "System.Collections.Generic");
        }

        private IEnumerable<Type> ScannedServiceInterfaces(Type type)
        {
            return ServiceInterfaces(type).Where(i => !excludedTypes.Any(excluded => Matches(i, excluded)));
        }

        private bool IsExcluded(Type type)
        {
            return excludedTypes.Any(excluded => Matches(type, excluded)) || isExcludedRules.Any(rule => rule(type));
        }

        private static bool Matches(Type type, Type excluded)
        {
            if (type == excluded)
                return true;

            return excluded.IsGenericTypeDefinition && type.IsGenericType && type.GetGenericTypeDefinition() == excluded;
        }

        private static bool IsRegistrable(Type type)
        {
            return type.IsClass
                && !type.IsAbstract
                && !typeof(Delegate).IsAssignableFrom(type)
                && !typeof(Attribute).IsAssignableFrom(type)
                && !typeof(Exception).IsAssignableFrom(type)
                && !type.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)
                && !type.Name.Contains("<")
                && ConstructorFinder.Instance.FindConstructors(type).Length > 0;
        }

        private static bool IsSingleInstance(Type type)
        {
            return type.IsDefined(typeof(SingleInstanceAttribute), false);
        }

        [AcsOnly]
        private sealed class AcsOnlyProbe
        {
        }
    }
}
