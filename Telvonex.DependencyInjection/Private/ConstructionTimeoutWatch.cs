using System;
using System.Diagnostics;
using System.Threading;
using Autofac;
using Autofac.Core.Resolving.Pipeline;

namespace Telvonex.DependencyInjection.Private
{
    /// <summary>Reports, every few seconds, a type whose construction has not finished.</summary>
    internal static class ConstructionTimeoutWatch
    {
        private static readonly TimeSpan Interval = TimeSpan.FromSeconds(5);

        public static void Attach(Autofac.ContainerBuilder builder, Action<string, TimeSpan> handler)
        {
            builder.ComponentRegistryBuilder.Registered += (sender, args) =>
                args.ComponentRegistration.PipelineBuilding += (s, pipeline) =>
                    pipeline.Use(PipelinePhase.Activation, (context, next) =>
                    {
                        var name = context.Registration.Activator.LimitType.FullName;
                        var stopwatch = Stopwatch.StartNew();
                        using (new Timer(_ => handler(name, stopwatch.Elapsed), null, Interval, Interval))
                        {
                            next(context);
                        }
                    });
        }
    }
}
