using System;

namespace Telvonex.DependencyInjection
{
    /// <summary>The process-wide resolver for code that is not built by the container itself.</summary>
    public static class ServiceResolver
    {
        private static IResolver defaultResolver;

        public static void SetDefaultResolver(IResolver resolver)
        {
            defaultResolver = resolver;
        }

        public static T Resolve<T>()
        {
            return Current.Resolve<T>();
        }

        /// <summary>Resolves with the given values used for constructor parameters of their types.</summary>
        public static IResolver WithParameters(params object[] parameters)
        {
            var resolver = Current;
            if (resolver is Private.AutofacContainer container)
                return container.WithParameters(parameters);

            return resolver;
        }

        private static IResolver Current
        {
            get
            {
                var resolver = defaultResolver;
                if (resolver == null)
                    throw new InvalidOperationException("No default resolver is set; call ServiceResolver.SetDefaultResolver after building the container.");

                return resolver;
            }
        }
    }
}
