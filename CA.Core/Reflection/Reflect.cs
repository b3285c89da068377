using System;

namespace CA.Core.Reflection
{
    /// <summary>Attribute lookups on types.</summary>
    public static class Reflect
    {
        public static bool HasAttribute(this Type type, Type attributeType)
        {
            return type.IsDefined(attributeType, true);
        }

        public static bool HasAttribute<TAttribute>(this Type type)
            where TAttribute : Attribute
        {
            return type.IsDefined(typeof(TAttribute), true);
        }

        public static bool HasAttribute<TAttribute>(this System.Reflection.MemberInfo member, bool inherit)
            where TAttribute : Attribute
        {
            return member.IsDefined(typeof(TAttribute), inherit);
        }
    }
}
