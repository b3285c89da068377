using System.Text;

namespace WindowsClientApi.UtilityClasses.Json
{
    /// <summary>
    /// A JSON value (object, array, string, number, boolean or null), as read from and written to the device
    /// export files.
    /// </summary>
    public abstract class JsonBase
    {
        /// <summary>
        /// The value of the text; null when the text is null or not JSON.
        /// </summary>
        public static JsonBase Parse(string json)
        {
            return json == null ? null : JsonParser.TryParse(json);
        }

        /// <summary>
        /// An object's member; null when this is no object or has no such member.
        /// </summary>
        public virtual JsonBase this[string key] => null;

        /// <summary>
        /// Null when this is no integer number in the range of int.
        /// </summary>
        public virtual int? ValueAsInt => null;

        /// <summary>
        /// Null when this is no boolean.
        /// </summary>
        public virtual bool? ValueAsBool => null;

        /// <summary>
        /// Null when this is no string.
        /// </summary>
        public virtual string ValueAsString => null;

        public string JsonEncodedWithoutWhiteSpaces
        {
            get
            {
                var builder = new StringBuilder();
                Write(builder, false, 0);
                return builder.ToString();
            }
        }

        public string JsonEncodedWithWhiteSpaces
        {
            get
            {
                var builder = new StringBuilder();
                Write(builder, true, 0);
                return builder.ToString();
            }
        }

        internal abstract void Write(StringBuilder builder, bool indented, int level);

        internal static void NewLine(StringBuilder builder, bool indented, int level)
        {
            if (indented)
            {
                builder.Append("\r\n").Append(' ', level * 2);
            }
        }
    }
}
