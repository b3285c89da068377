/*
 * Base for serializable transfer objects. Each instance records a server Guid, taken from the
 * process-wide static ServerGuid unless a constructor passes one. ToString renders every public
 * property by reflection and then masks any password text.
 */
#region Import Directives
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
#endregion

namespace WindowsClientApi.Common
{
    /// <summary>
    /// Base class for all Data Transfer Objects as serializable classes
    /// </summary>
    [DataContract]
    public abstract class Dto
    {

        protected Dto(Guid serverId)
        {
            ServerId = serverId;
        }

        protected Dto()
            : this(ServerGuid)
        { }

        /// <summary>
        /// Static and shared by all instances. Set it before constructing Dtos through the
        /// parameterless constructor: they copy its value at that moment, and later changes don't
        /// reach them.
        /// </summary>
        public static Guid ServerGuid { get; set; }

        [DataMember]
        public Guid ServerId { get; private set; }

        /// <summary>
        /// The only way to reassign ServerId after construction, because its setter is private.
        /// </summary>
        public void ChangeServerId(Guid newServerId)
        {
            ServerId = newServerId;
        }

        /// <summary>
        /// Overridden ToString for debug purposes
        /// NOTE: Changing this method will alter functionality in ServerRelationshipHandler.SortResult.
        /// Use ToShortString for logging.
        /// </summary>
        public override string ToString()
        {
            // The output has the form "<Full.Type.Name>(Name : 'value', Other : 'value')".
            var s = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "<{0}>(", base.ToString()));
            foreach (var property in PublicProperties)
            {
                // Password and AsXml values are skipped here, so HidePassword only changes the
                // result when some property's value text itself contains " Password : '".
                if (property.Key != "Password" && property.Key != "AsXml")
                {
                    s.Append(string.Format(CultureInfo.InvariantCulture, "{0} : '{1}', ", property.Key, property.Value.GetValue(this, null)));
                }
            }
            // Trims the trailing separator: "(Id : '5', " becomes "(Id : '5'" before the closing
            // parenthesis is added.
            if (s.ToString().EndsWith(", ", StringComparison.Ordinal))
            {
                s.Remove(s.Length - 2, 2);
            }
            s.Append(")");
            return HidePassword(s.ToString());
        }

        /// <summary>
        /// Builds a new dictionary on every call from GetProperties, which returns public instance
        /// and static properties, so the static ServerGuid is listed as well.
        /// </summary>
        private Dictionary<string, PropertyInfo> PublicProperties
        {
            get
            {
                var res = new Dictionary<string, PropertyInfo>();
                var properties = GetType().GetProperties();
                foreach (PropertyInfo info in properties)
                    res.Add(info.Name, info);
                return res;
            }
        }

        /// <summary>
        /// Replaces only the first quoted password with its length. For example, "X Password :
        /// 'abc', Y" becomes "X Password : 3 Char´s, Y": second points at the opening quote, third
        /// at the closing one, and 3 is third - second - 1.
        /// </summary>
        private static string HidePassword(string s)
        {
            int firstIndex = s.IndexOf(" Password : '", StringComparison.Ordinal);
            if (firstIndex == -1)
                return s;
            int second = s.IndexOf("'", firstIndex, StringComparison.Ordinal);
            int third = s.IndexOf("'", second + 1, StringComparison.Ordinal);
            return s.Substring(0, second) + (third - second - 1) + " Char´s" + s.Substring(third + 1);
        }
    }
}
