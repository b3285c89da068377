/*
 * Turns an action into an IDisposable so that a using statement runs it on scope exit, with an
 * overload that passes one stored argument.
 */
using System;

namespace NatsAdmin.Common;

internal static class Deferrer
{
    public static IDisposable Defer(Action action)
    {
        return new DeferDisposable(action);
    }

    public static IDisposable Defer<T>(Action<T> action, T parameter)
    {
        return new DeferDisposable<T>(action, parameter);
    }

    /// <summary>
    /// As a struct, the value is boxed when returned as IDisposable, and every Dispose call runs
    /// the action again.
    /// </summary>
    private readonly struct DeferDisposable : IDisposable
    {
        private readonly Action action;

        public DeferDisposable(Action action)
        {
            this.action = action;
        }

        public void Dispose()
        {
            action();
        }
    }

    private readonly struct DeferDisposable<T> : IDisposable
    {
        private readonly Action<T> action;
        private readonly T parameter;

        public DeferDisposable(Action<T> action, T parameter)
        {
            this.action = action;
            this.parameter = parameter;
        }

        public void Dispose()
        {
            action(parameter);
        }
    }
}
