using System;
using System.Linq;
using Autofac;
using Autofac.Core;
using Autofac.Core.Registration;

namespace Telvonex.DependencyInjection.Private
{
    internal sealed class AutofacContainer : IContainer
    {
        private readonly ILifetimeScope scope;
        private readonly Parameter[] parameters;

        public AutofacContainer(ILifetimeScope scope)
            : this(scope, new Parameter[0])
        {
        }

        private AutofacContainer(ILifetimeScope scope, Parameter[] parameters)
        {
            this.scope = scope;
            this.parameters = parameters;
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            try
            {
                return scope.Resolve(type, parameters);
            }
            catch (ComponentNotRegisteredException ex)
            {
                throw new ResolveException(type, $"{type.FullName} is not registered in the container.", ex);
            }
            catch (DependencyResolutionException ex)
            {
                throw new ResolveException(type, $"{type.FullName} could not be resolved: {Innermost(ex).Message}", ex);
            }
        }

        public IResolver WithParameters(object[] values)
        {
            // A value is used for every constructor parameter its type can be assigned to.
            var typed = values.Where(v => v != null).Select(v => (Parameter)new ResolvedParameter((p, c) => p.ParameterType.IsInstanceOfType(v), (p, c) => v));
            return new AutofacContainer(scope, parameters.Concat(typed).ToArray());
        }

        public void Dispose()
        {
            scope.Dispose();
        }

        public System.Threading.Tasks.ValueTask DisposeAsync()
        {
            return scope.DisposeAsync();
        }

        private static Exception Innermost(Exception exception)
        {
            while (exception.InnerException != null)
                exception = exception.InnerException;
            return exception;
        }
    }
}
