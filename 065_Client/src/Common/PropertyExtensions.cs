/*
 * Reads a property value through reflection by following a dotted path.
 */
using System.Reflection;

namespace Client.Common
{
    public static class PropertyExtensions
    {
        public static object GetPropertyValue(this object obj, string name)
        {
            foreach (string part in name.Split('.'))
            {
                // Each step reads one named public property; a null object or an unknown name
                // yields null, which then stays null, so "Address.City" returns null if Address is
                // null.
                obj = obj?.GetType().GetProperty(part)?.GetValue(obj, null);
            }
            return obj;
        }

        public static T GetPropertyValue<T>(this object obj, string name)
        {
            object retval = GetPropertyValue(obj, name);
            return retval == null ? default(T) : (T)retval;
        }
    }
}
