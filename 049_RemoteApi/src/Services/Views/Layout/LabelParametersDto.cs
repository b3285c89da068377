using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Views.Layout
{
    /// <summary>
    /// How a label on a map is drawn; the colour is sent as R, G and B.
    /// </summary>
    [DataContract]
    public class LabelParametersDto
    {
        public LabelParametersDto(int rotation, bool italicFont, bool underlineFont, double size, byte labelColorR, byte labelColorG, byte labelColorB)
        {
            Rotation = rotation;
            ItalicFont = italicFont;
            UnderlineFont = underlineFont;
            Size = size;
            LabelColorR = labelColorR;
            LabelColorG = labelColorG;
            LabelColorB = labelColorB;
        }

        [DataMember]
        public int Rotation { get; set; }

        [DataMember]
        public bool ItalicFont { get; set; }

        [DataMember]
        public bool UnderlineFont { get; set; }

        [DataMember]
        public double Size { get; set; }

        [DataMember]
        public byte LabelColorR { get; set; }

        [DataMember]
        public byte LabelColorG { get; set; }

        [DataMember]
        public byte LabelColorB { get; set; }
    }
}
