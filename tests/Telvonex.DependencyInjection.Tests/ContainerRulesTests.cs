using System;
using Telvonex.Core.DependencyInjection;
using Xunit;

namespace Telvonex.DependencyInjection.Tests
{
    public interface IEngine
    {
    }

    internal class Engine : IEngine
    {
    }

    internal class Car
    {
        public Car(IEngine engine, Func<string, Wheel> wheelFactory)
        {
            Engine = engine;
            FrontWheel = wheelFactory("front");
        }

        public IEngine Engine { get; }

        public Wheel FrontWheel { get; }
    }

    internal class Wheel
    {
        public Wheel(string position)
        {
            Position = position;
        }

        public string Position { get; }
    }

    [SingleInstance]
    internal class Garage
    {
    }

    public interface IMonitor
    {
    }

    [AcsOnly]
    internal class AcsMonitor : IMonitor
    {
    }

    [AcmOnly]
    internal class AcmMonitor : IMonitor
    {
    }

    public interface ISettings
    {
    }

    // Declared first, so without the rule the class below, scanned after it, would be what ISettings resolves to.
    [SingleInstance(typeof(ISettings))]
    internal class NamedSettings : ISettings
    {
    }

    internal class OtherSettings : ISettings
    {
    }

    public interface IPlugin
    {
    }

    internal class PluginBase
    {
    }

    internal class Plugin : PluginBase, IPlugin
    {
    }

    public interface IHandler
    {
    }

    internal class FirstHandler : IHandler
    {
    }

    internal class SecondHandler : IHandler
    {
    }

    // A collection class in a scanned assembly must not stand in for the container's own collections.
    internal class HandlerSet<T> : System.Collections.Generic.List<T>
    {
    }

    internal class NeedsUnregistered
    {
        public NeedsUnregistered(IDisposable notRegistered)
        {
        }
    }

    // Like the service-control programs' App: the parameterless constructor is only there for generated code.
    internal class ContainerUser
    {
        public ContainerUser(IContainer container, IResolver resolver)
        {
            Container = container;
            Resolver = resolver;
        }

        public ContainerUser()
        {
            throw new NotSupportedException();
        }

        public IContainer Container { get; }

        public IResolver Resolver { get; }
    }

    public class ContainerRulesTests
    {
        private static IContainer BuildFromThisAssembly(Action<ContainerBuilder> configure = null)
        {
            var builder = new ContainerBuilder();
            configure?.Invoke(builder);
            builder.RegisterAllTypesInAssemblies("Telvonex.DependencyInjection.Tests", "No.Such.Assembly");
            return builder.Build();
        }

        [Fact]
        public void Scanned_types_get_their_dependencies_and_Func_factories_by_constructor()
        {
            using var container = BuildFromThisAssembly();

            var car = container.Resolve<Car>();

            Assert.IsType<Engine>(car.Engine);
            Assert.Equal("front", car.FrontWheel.Position);
        }

        [Fact]
        public void SingleInstance_types_are_made_once_others_anew_for_each_resolve()
        {
            using var container = BuildFromThisAssembly();

            Assert.Same(container.Resolve<Garage>(), container.Resolve<Garage>());
            Assert.NotSame(container.Resolve<IEngine>(), container.Resolve<IEngine>());
            // A single instance that names its service is what the service resolves to, whatever else implements it.
            Assert.IsType<NamedSettings>(container.Resolve<ISettings>());
        }

        [Fact]
        public void Excluded_types_are_not_handed_out_but_what_implements_or_derives_from_them_is()
        {
            using var container = BuildFromThisAssembly(b => b.ExcludedTypes(typeof(IPlugin), typeof(PluginBase)));

            var error = Assert.Throws<ResolveException>(() => container.Resolve<IPlugin>());
            Assert.Contains(typeof(IPlugin).FullName, error.Message);
            Assert.Throws<ResolveException>(() => container.Resolve<PluginBase>());
            Assert.IsType<Plugin>(container.Resolve<Plugin>());
        }

        [Fact]
        public void Product_attributes_follow_the_product_the_program_states()
        {
            using (var acs = BuildFromThisAssembly())
                Assert.IsType<AcsMonitor>(acs.Resolve<IMonitor>());

            using (var acm = BuildFromThisAssembly(b => b.AddIsExcluded(t => t.IsDefined(typeof(AcsOnlyAttribute), false))))
                Assert.IsType<AcmMonitor>(acm.Resolve<IMonitor>());
        }

        [Fact]
        public void A_collection_of_a_service_holds_every_registration_of_it()
        {
            using var container = BuildFromThisAssembly();

            var handlers = container.Resolve<System.Collections.Generic.IEnumerable<IHandler>>();

            Assert.Equal(new[] { typeof(FirstHandler), typeof(SecondHandler) }, System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.Select(handlers, h => h.GetType()), t => t.Name));
        }

        [Fact]
        public void A_class_that_takes_the_container_gets_the_built_container()
        {
            using var container = BuildFromThisAssembly();

            var user = container.Resolve<ContainerUser>();

            Assert.Same(container, user.Container);
            Assert.Same(container, user.Resolver);
        }

        [Fact]
        public void A_missing_dependency_gives_an_error_naming_the_requested_type()
        {
            using var container = BuildFromThisAssembly();

            var error = Assert.Throws<ResolveException>(() => container.Resolve<NeedsUnregistered>());

            Assert.Equal(typeof(NeedsUnregistered), error.RequestedType);
            Assert.Contains(nameof(NeedsUnregistered), error.Message);
        }
    }
}
