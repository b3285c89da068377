/*
 * Base of the two attribute kinds, and the entry point that parses one attribute line into one of
 * them.
 */
using System;
using System.Text.RegularExpressions;

namespace MediaServer.Sdp
{
    public abstract class SdpAttributeItem : ICloneable
    {
        protected SdpAttributeItem()
        {
        }

        public abstract object Clone();

        public static SdpAttributeItem Parse(string line)
        {
            if (line == null)
            {
                throw new ArgumentNullException((nameof(line)));
            }

            // After the optional "a=" prefix is removed, any colon selects a name/value item:
            // "a=control:trackid=1" becomes control and trackid=1, while "a=recvonly" becomes a
            // flag item.
            line = Regex.Replace(line, "^a=", string.Empty);
            if (line.Contains((":")))
            {
                return SdpValueAttributeItem.Parse(line);
            }

            return SdpPropertyAttributeItem.Parse(line);
        }
    }
}
