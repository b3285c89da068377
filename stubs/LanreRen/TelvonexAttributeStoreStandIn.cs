// Stands in for the attribute store of the native LanreRen COM ASF writer (CalriRix.ITelvonexAttributeStore):
// keeps the attributes set, for LanreRenStandIn to write in the layout of ASF's Extended Content Description
// Object (name, value type, value).
namespace CalriRix
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;

    public class TelvonexAttributeStoreStandIn : ITelvonexAttributeStore
    {
        private readonly Dictionary<string, object> attributes = new Dictionary<string, object>();
        private readonly List<string> names = new List<string>();

        public object Get(string AttributeName)
        {
            return attributes.TryGetValue(AttributeName, out var value) ? value : null;
        }

        public void Set(string AttributeName, object AttributeValue)
        {
            if (!attributes.ContainsKey(AttributeName))
            {
                names.Add(AttributeName);
            }

            attributes[AttributeName] = AttributeValue;
        }

        internal byte[] ToExtendedContentDescription()
        {
            var content = new MemoryStream();
            using (var writer = new BinaryWriter(content))
            {
                writer.Write((ushort)names.Count);
                foreach (var name in names)
                {
                    var nameBytes = Encoding.Unicode.GetBytes(name + "\0");
                    writer.Write((ushort)nameBytes.Length);
                    writer.Write(nameBytes);
                    var value = attributes[name];
                    ushort type;
                    byte[] valueBytes;
                    switch (value)
                    {
                        case byte[] bytes:
                            type = 1;
                            valueBytes = bytes;
                            break;
                        case bool flag:
                            type = 2;
                            valueBytes = BitConverter.GetBytes(flag ? 1 : 0);
                            break;
                        case int _:
                        case uint _:
                            type = 3;
                            valueBytes = BitConverter.GetBytes(Convert.ToUInt32(value, CultureInfo.InvariantCulture));
                            break;
                        case long _:
                        case ulong _:
                            type = 4;
                            valueBytes = BitConverter.GetBytes(Convert.ToUInt64(value, CultureInfo.InvariantCulture));
                            break;
                        case short _:
                        case ushort _:
                            type = 5;
                            valueBytes = BitConverter.GetBytes(Convert.ToUInt16(value, CultureInfo.InvariantCulture));
                            break;
                        default:
                            type = 0;
                            valueBytes = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture) + "\0");
                            break;
                    }

                    writer.Write(type);
                    writer.Write((ushort)valueBytes.Length);
                    writer.Write(valueBytes);
                }
            }

            return content.ToArray();
        }
    }
}
