using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace CA.Core.Extensions.System
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The value's [Description], else its [XmlEnum] name, else its own name.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var name = value.ToString();
            var field = value.GetType().GetField(name);
            if (field == null)
                return name;

            if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute description)
                return description.Description;

            if (Attribute.GetCustomAttribute(field, typeof(XmlEnumAttribute)) is XmlEnumAttribute xmlEnum && xmlEnum.Name != null)
                return xmlEnum.Name;

            return name;
        }
    }
}
