using System.ComponentModel;
using System.Reflection;

namespace Telvonex.MediaStreaming
{
    public static class MajorFormatExtensions
    {
        /// <summary>
        /// The display name of the format ([Description]), or its number for an undeclared value.
        /// </summary>
        public static string GetDescription(this MajorFormat majorFormat)
        {
            var field = typeof(MajorFormat).GetField(majorFormat.ToString());
            var description = field?.GetCustomAttribute<DescriptionAttribute>();
            return description?.Description ?? majorFormat.ToString();
        }
    }
}
