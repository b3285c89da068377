using System;
using System.Linq;
using System.Reflection;
using Autofac.Core.Activators.Reflection;

namespace Telvonex.DependencyInjection.Private
{
    /// <summary>Public and internal constructors: scanned classes are often internal with internal constructors.</summary>
    internal sealed class ConstructorFinder : IConstructorFinder
    {
        public static readonly ConstructorFinder Instance = new ConstructorFinder();

        public ConstructorInfo[] FindConstructors(Type targetType)
        {
            return targetType.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(c => c.IsPublic || c.IsAssembly || c.IsFamilyOrAssembly)
                .ToArray();
        }
    }
}
