/*
 * Builds the application container by scanning four assemblies for types and leaving out the
 * generic progress interface. Two logging and telemetry types are then registered explicitly.
 */
using Telvonex.DependencyInjection;
using DbConsole.Telemetering;

namespace DbConsole;

internal static class DependencyInjection {
    public static IContainer CreateContainer() {
        ContainerBuilder builder = new();
        builder.ExcludedTypes(typeof(Telvonex.Core.Threading.IProgress<>));
        builder.RegisterAllTypesInAssemblies("Telvonex.Core", "Telvonex.Telemetry", "DatabaseManagement", "DbConsole");
        builder.Register<Telemetry>();
        builder.Register<PostgreSqlToolLogger>();

        return builder.Build();
    }
}
