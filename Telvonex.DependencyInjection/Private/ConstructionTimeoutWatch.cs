using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using Autofac;
using Autofac.Core.Resolving.Pipeline;

namespace Telvonex.DependencyInjection.Private
{
    /// <summary>
    /// Reports, every few seconds, each type whose construction has been running for that long or longer, with the
    /// time it has taken so far. One timer looks at all constructions in progress.
    /// </summary>
    internal sealed class ConstructionTimeoutWatch
    {
        private static readonly TimeSpan Interval = TimeSpan.FromSeconds(5);

        private readonly ConcurrentDictionary<object, (string Name, Stopwatch Time)> running = new ConcurrentDictionary<object, (string, Stopwatch)>();
        private readonly Action<string, TimeSpan> handler;
        private readonly Timer timer;

        private ConstructionTimeoutWatch(Action<string, TimeSpan> handler)
        {
            this.handler = handler;
            timer = new Timer(_ => Report(), null, Interval, Interval);
        }

        public static void Attach(Autofac.ContainerBuilder builder, Action<string, TimeSpan> handler)
        {
            var watch = new ConstructionTimeoutWatch(handler);
            builder.ComponentRegistryBuilder.Registered += (sender, args) =>
                args.ComponentRegistration.PipelineBuilding += (s, pipeline) =>
                    pipeline.Use(PipelinePhase.Activation, (context, next) => watch.Watch(context, next));
        }

        private void Watch(ResolveRequestContext context, Action<ResolveRequestContext> next)
        {
            var key = new object();
            running[key] = (context.Registration.Activator.LimitType.FullName, Stopwatch.StartNew());
            try
            {
                next(context);
            }
            finally
            {
                running.TryRemove(key, out _);
            }
        }

        private void Report()
        {
            foreach (var construction in running.Values)
            {
                if (construction.Time.Elapsed >= Interval)
                    handler(construction.Name, construction.Time.Elapsed);
            }
        }
    }
}
