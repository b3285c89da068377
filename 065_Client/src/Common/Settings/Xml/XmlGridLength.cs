using System.Windows;
using System.Xml.Serialization;

namespace Client.Common.Settings.Xml
{
    /// <summary>
    /// GridLength in a form XmlSerializer can write and read (value and unit type), converting to and from GridLength.
    /// </summary>
    public class XmlGridLength
    {
        [XmlAttribute("Value")]
        public double Value { get; set; }

        [XmlAttribute("UnitType")]
        public GridUnitType UnitType { get; set; }

        public static implicit operator GridLength(XmlGridLength length)
        {
            return length == null ? GridLength.Auto : new GridLength(length.Value, length.UnitType);
        }

        public static implicit operator XmlGridLength(GridLength length)
        {
            return new XmlGridLength { Value = length.Value, UnitType = length.GridUnitType };
        }
    }
}
