using System;
using System.Runtime.Serialization;

using WindowsClientApi.Common;



namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    /// Class representing the parameters/settings of map icons
    /// </summary>
    [DataContract]
    public class IconParametersDto : DBDto, ICloneable
    {
        /// <summary>
        /// Constructor for icon parameters
        /// </summary>
        /// <param name="mapIconSize">Size of the icon on the map</param>
        /// <param name="showName">Determines whether to show the icon name</param>
        /// <param name="namePosition">Determines the position of the icon name</param>
        /// <param name="iconTemplateKey">The template key of the icon set to be applied. This determines what icon is to be show on graphical user interfaces.</param>  
        /// <param name="iconColorR">The custom icon's color's R component used when color tinting the custom icon on graphical user interfaces.</param>
        /// <param name="iconColorG">The custom icon's color's G component used when color tinting the custom icon on graphical user interfaces.</param>
        /// <param name="iconColorB">The custom icon's color's B component used when color tinting the custom icon on graphical user interfaces.</param>
        /// <param name="showCoverageArea">Determines if the sector shall be drawn.</param>
        /// <param name="coverageAreaRange">Determines the range of the sector.</param>
        /// <param name="coverageAreaWidth">Determines the span of the coverage area ie. the width of the sector.</param>
        /// <param name="coverageAreaRotation">Determines the rotation of the coverage area ie. the rotation of the sector.</param>
        /// <param name="coverageAreaColorR">The sector's color's R component used when color tinting the sector.</param>
        /// <param name="coverageAreaColorG">The sector's color's G component used when color tinting the sector.</param>
        /// <param name="coverageAreaColorB">The sector's color's B component used when color tinting the sector.</param>
        public IconParametersDto(double mapIconSize, bool showName, NamePositionDto namePosition, string iconTemplateKey, byte iconColorR, byte iconColorG, byte iconColorB, bool showCoverageArea, double coverageAreaRange = 0, int coverageAreaWidth = 0, double coverageAreaRotation = 0, byte coverageAreaColorR = 0, byte coverageAreaColorG = 0, byte coverageAreaColorB = 0)
        {
            // Assignment order matters only for readability; the Clone method relies on the
            // constructor's parameter order, which differs from the property order (rotation comes
            // before the sector color components).
            MapIconSize = mapIconSize;
            ShowName = showName;
            NamePosition = namePosition;
            // The template key is stored as given, so null stays null here and in clones.
            IconTemplateKey = iconTemplateKey;
            IconColorR = iconColorR;
            IconColorG = iconColorG;
            IconColorB = iconColorB;
            ShowCoverageArea = showCoverageArea;
            // The coverage area defaults are all zero, so an icon built without sector values has
            // a zero range, width and rotation and a black sector color. ShowCoverageArea is still
            // taken from the caller.
            CoverageAreaRange = coverageAreaRange;
            // The width is an int while the range and rotation are doubles, so a fractional sector
            // span can't be held here.
            CoverageAreaWidth = coverageAreaWidth;
            CoverageAreaColorR = coverageAreaColorR;
            CoverageAreaColorG = coverageAreaColorG;
            CoverageAreaColorB = coverageAreaColorB;
            // The rotation is passed as the eleventh constructor argument but assigned last. Keep
            // the Clone argument list in step with the constructor signature when reordering
            // either.
            CoverageAreaRotation = coverageAreaRotation;
        }

        /// <summary>
        /// Empty constructor for icon parameters
        /// </summary>
        public IconParametersDto() { }

        /// <summary>
        /// Size of the icon on the map
        /// </summary>
        [DataMember]
        public double MapIconSize { get; set; }

        /// <summary>
        /// Determines whether to show the icon name
        /// </summary>
        [DataMember]
        public bool ShowName { get; set; }

        /// <summary>
        /// Determines the position of the icon name
        /// </summary>
        [DataMember]
        public NamePositionDto NamePosition { get; set; }

        /// <summary>
        /// The template key of the icon set to be applied. This determines what icon is to be show on graphical user interfaces.
        /// </summary>
        [DataMember]
        public string IconTemplateKey { get; set; }

        /// <summary>
        /// The custom icon's color's R component used when color tinting the custom icon on graphical user interfaces.
        /// </summary>
        [DataMember]
        public byte IconColorR { get; set; }

        /// <summary>
        /// The custom icon's color's G component used when color tinting the custom icon on graphical user interfaces.
        /// </summary>
        [DataMember]
        public byte IconColorG { get; set; }

        /// <summary>
        /// The custom icon's color's B component used when color tinting the custom icon on graphical user interfaces.
        /// </summary>
        [DataMember]
        public byte IconColorB { get; set; }

        /// <summary>
        /// Determines if the sector shall be drawn.
        /// </summary>
        [DataMember]
        public bool ShowCoverageArea { get; set; }

        /// <summary>
        /// Determines the range of the sector.
        /// </summary>
        [DataMember]
        public double CoverageAreaRange { get; set; }

        /// <summary>
        /// Determines the span of the coverage area ie. the width of the sector.
        /// </summary>
        [DataMember]
        public int CoverageAreaWidth { get; set; }

        /// <summary>
        /// The sector's color's R component used when color tinting the sector.
        /// </summary>
        [DataMember]
        public byte CoverageAreaColorR { get; set; }

        /// <summary>
        /// The sector's color's G component used when color tinting the sector.
        /// </summary>
        [DataMember]
        public byte CoverageAreaColorG { get; set; }

        /// <summary>
        /// The sector's color's B component used when color tinting the sector.
        /// </summary>
        [DataMember]
        public byte CoverageAreaColorB { get; set; }

        /// <summary>
        /// Determines the rotation of the coverage area ie. the rotation of the sector.
        /// </summary>
        [DataMember]
        public double CoverageAreaRotation { get; set; }

        /// <summary>
        /// Returns a shallow copy of the object
        /// </summary>
        /// <returns>A shallow copy of the object</returns>
        public object Clone() =>
            new IconParametersDto(MapIconSize, ShowName, NamePosition, IconTemplateKey, IconColorR, IconColorG, IconColorB, ShowCoverageArea, CoverageAreaRange, CoverageAreaWidth, CoverageAreaRotation, CoverageAreaColorR, CoverageAreaColorG, CoverageAreaColorB);
    }
}
