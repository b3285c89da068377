/*
 * Label styling values (size, color, rotation, italic, underline) stored through DatabaseModel's
 * Get/Set. Defaults set only color and size, leaving rotation 0 and both font flags false. Clone
 * copies these five properties into a new instance and no other model state.
 */
using Client.Common;
using System.Windows.Media;

namespace Client.Views.Data
{
    public class LabelParameters : DatabaseModel, ICloneable
    {
        internal LabelParameters()
        { }

        public double LabelSize
        {
            get => Get<double>();
            set => Set(value);
        }
        public Color LabelColor
        {
            get => Get<Color>();
            set => Set(value);
        }
        public int Rotation
        {
            get => Get<int>();
            set => Set(value);
        }
        public bool ItalicFont
        {
            get => Get<bool>();
            set => Set(value);
        }
        public bool UnderlineFont
        {
            get => Get<bool>();
            set => Set(value);
        }
        public static LabelParameters DefaultLabelParameters => new()
        {
            LabelColor = Color.FromRgb(MapItemDefaultValues.DefaultColorR, MapItemDefaultValues.DefaultColorG, MapItemDefaultValues.DefaultColorB),
            LabelSize = MapItemDefaultValues.DefaultLabelSize,
        };
        public object Clone() => new LabelParameters
        {
            Rotation = Rotation,
            ItalicFont = ItalicFont,
            UnderlineFont = UnderlineFont,
            LabelSize = LabelSize,
            LabelColor = LabelColor,
        };
    }
}
