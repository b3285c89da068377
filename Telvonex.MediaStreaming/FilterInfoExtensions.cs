using System.Reflection;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Describes any link of a chain: by its own GetFilterInfo() when it has one, otherwise by its
    /// type name alone.
    /// </summary>
    public static class FilterInfoExtensions
    {
        public static FilterInfo GetFilterInfo<T>(this IWriteFilter<T> filter) => Describe(filter);

        public static FilterInfo GetFilterInfo(this IMediaFrameReadFilter filter) => Describe(filter);

        public static FilterInfo GetFilterInfo(this IByteReadFilter filter) => Describe(filter);

        public static FilterInfo GetFilterInfo(this IDataSpanReadFilter filter) => Describe(filter);

        public static FilterInfo GetFilterInfo(this IBaseFilter filter) => Describe(filter);

        public static FilterInfo Describe(object filter)
        {
            if (filter == null)
            {
                return null;
            }

            if (filter is IFilter describable)
            {
                return describable.GetFilterInfo();
            }

            var method = filter.GetType().GetMethod("GetFilterInfo", BindingFlags.Public | BindingFlags.Instance, null, new System.Type[0], null);
            if (method != null && method.ReturnType == typeof(FilterInfo))
            {
                return (FilterInfo)method.Invoke(filter, null);
            }

            return new FilterInfo(filter.GetType().Name, filter.GetHashCode());
        }
    }
}
