namespace Client.Management.DeviceConfiguration.Private.FileFormat
{
    using System;
    using System.Globalization;
    using System.Xml.Linq;

    /// <summary>
    /// Reads the values of child elements of the configuration file's XML.
    /// </summary>
    internal static class XmlHelper
    {
        /// <summary>
        /// The value of the named child element as T (invariant culture). A missing element or a value that is not a T
        /// throws <see cref="ConfigurationFileParseException"/>.
        /// </summary>
        public static T GetElementValue<T>(this XElement parent, string elementName)
        {
            var element = parent.Element(elementName);
            if (element is null)
            {
                throw new ConfigurationFileParseException("Element missing: " + elementName);
            }

            return Convert<T>(element.Value, elementName);
        }

        /// <summary>
        /// The value of the named child element as T, or null when the element is missing or empty.
        /// </summary>
        public static T? GetElementNullableValue<T>(this XElement parent, string elementName)
            where T : struct
        {
            var element = parent.Element(elementName);
            if (element is null || string.IsNullOrEmpty(element.Value))
            {
                return null;
            }

            return Convert<T>(element.Value, elementName);
        }

        private static T Convert<T>(string value, string elementName)
        {
            try
            {
                return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                throw new ConfigurationFileParseException("Invalid value of " + elementName + ": " + value, e);
            }
        }
    }
}
