using System;

namespace Telvonex.ClientCommunication.Prism
{
    /// <summary>
    /// Process-wide access to the program's services for code that cannot take them in its
    /// constructor. The program sets the locator once its container is built.
    /// </summary>
    public static class ServiceLocator
    {
        private static IServiceLocator locator;

        public static void SetLocator(IServiceLocator serviceLocator)
        {
            locator = serviceLocator;
        }

        public static TInterface Get<TInterface>()
        {
            if (locator == null)
            {
                throw new InvalidOperationException("ServiceLocator.SetLocator has not been called");
            }

            return locator.Get<TInterface>();
        }
    }
}
