using System;
using System.Runtime.Serialization;

using WindowsClientApi.Common;



namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    /// A Data Transfer Object containing information about a Label signal element.
    /// </summary>
    [DataContract]
    public class LabelParametersDto : DBDto, ICloneable
    {
        /// <summary>
        /// Constructor for a new DTO
        /// </summary>
        /// <remarks>Should NOT be used by Catalogue to initialize new DTOs since DTOs should be initialized by the backend.
        /// The constructor also expects all parameters to have a valid value, so if parameters are not needed they should be initialized
        /// to its type's default value.</remarks>
        public LabelParametersDto(int rotation, bool italic, bool underline, string name, double size, byte labelColorR, byte labelColorG, byte labelColorB)
        {
            // Rotation is the first constructor parameter but is declared after the colors among
            // the properties. Clone passes arguments in constructor order, so both must change
            // together.
            Rotation = rotation;
            ItalicFont = italic;
            UnderlineFont = underline;
            // The name is stored as given, and null is kept as null.
            Name = name;
            Size = size;
            LabelColorR = labelColorR;
            LabelColorG = labelColorG;
            LabelColorB = labelColorB;
        }

        /// <summary>
        /// Empty Constructor
        /// </summary>
        public LabelParametersDto() { }


        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public double Size { get; set; }

        [DataMember]
        public byte LabelColorR { get; set; }

        [DataMember]
        public byte LabelColorG { get; set; }

        [DataMember]
        public byte LabelColorB { get; set; }

        [DataMember]
        public int Rotation { get; set; }

        [DataMember]
        public bool ItalicFont { get; set; }

        [DataMember]
        public bool UnderlineFont { get; set; }

        /// <summary>
        /// Copies every data member through the constructor. A newly added DataMember is dropped
        /// from clones unless the constructor and this call are extended too.
        /// </summary>
        public object Clone() =>
            new LabelParametersDto(Rotation, ItalicFont, UnderlineFont, Name, Size, LabelColorR, LabelColorG, LabelColorB);
    }
}
