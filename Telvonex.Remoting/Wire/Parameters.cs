using System;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Telvonex.Remoting.Wire
{
    /// <summary>
    /// How contract parameters cross the wire: CancellationToken and result receivers stay on
    /// their side, uris go as text, everything else as data-contract XML of its declared type.
    /// A result receiver is a parameter of a generic interface type IXxx&lt;T&gt; with a
    /// <c>void Post(T)</c> method (the contracts' IRemoteResults&lt;T&gt;): the server posts items
    /// into it while the call runs, and they are posted to the caller's receiver.
    /// </summary>
    internal static class Parameters
    {
        public static bool StaysLocal(Type type) => type == typeof(CancellationToken) || ResultItemType(type) != null;

        /// <summary>
        /// T for a result receiver parameter type (see above), else null.
        /// </summary>
        public static Type ResultItemType(Type type)
        {
            return PostMethod(type)?.GetParameters()[0].ParameterType;
        }

        /// <summary>
        /// The <c>Post(T)</c> method of a result receiver type, else null.
        /// </summary>
        public static MethodInfo PostMethod(Type type)
        {
            if (!type.IsInterface || !type.IsGenericType || type.GetGenericArguments().Length != 1)
            {
                return null;
            }

            var post = type.GetMethod(PostMethodName);
            return post != null && post.ReturnType == typeof(void) && post.GetParameters().Length == 1
                   && post.GetParameters()[0].ParameterType == type.GetGenericArguments()[0]
                ? post
                : null;
        }

        public const string PostMethodName = "Post";

        public static string Serialize(Type declaredType, object value)
        {
            if (value == null)
            {
                return null;
            }

            if (typeof(Uri).IsAssignableFrom(declaredType))
            {
                return ((Uri)value).OriginalString;
            }

            return Framing.ToXml(declaredType, value);
        }

        public static object Deserialize(Type declaredType, string text)
        {
            if (text == null)
            {
                return null;
            }

            if (typeof(Uri).IsAssignableFrom(declaredType))
            {
                return new Uri(text, UriKind.RelativeOrAbsolute);
            }

            return Framing.FromXml(declaredType, text);
        }

        public static string[] Signature(MethodInfo method) => method.GetParameters().Select(p => p.ParameterType.FullName).ToArray();

        /// <summary>
        /// The result type of a contract method: T of Task&lt;T&gt;, null for Task, else the return type.
        /// </summary>
        public static Type ResultType(MethodInfo method)
        {
            var returnType = method.ReturnType;
            if (returnType == typeof(void) || returnType == typeof(System.Threading.Tasks.Task))
            {
                return null;
            }

            if (returnType.IsGenericType && returnType.GetGenericTypeDefinition() == typeof(System.Threading.Tasks.Task<>))
            {
                return returnType.GetGenericArguments()[0];
            }

            return returnType;
        }
    }
}
