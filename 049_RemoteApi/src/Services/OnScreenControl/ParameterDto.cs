/*
 * Parameter types for on-screen control features. ParameterBaseDto holds the name, display name,
 * default value and the JSON key, value and format that every kind shares; each subclass adds what
 * its kind needs, and the empty ones differ only by their type. The KnownType list lets the
 * DataContractSerializer write and read these subclasses wherever a ParameterBaseDto is declared,
 * such as FeatureDto.Parameters.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.OnScreenControl
{
    /// <summary>
    /// A new subclass must be added to this list as well, or serializing an instance of it through
    /// a ParameterBaseDto reference fails.
    /// </summary>
    [DataContract]
    [KnownType(typeof(RangeParameterDto))]
    [KnownType(typeof(ShapeParameterDto))]
    [KnownType(typeof(MultiOptionsParameterDto))]
    [KnownType(typeof(StringParameterDto))]
    [KnownType(typeof(JsonContextParameterDto))]
    [KnownType(typeof(JsonFixedParameterDto))]
    [KnownType(typeof(JsonKeyOnlyParameterDto))]
    [KnownType(typeof(JsonToggleStateParameterDto))]
    [KnownType(typeof(JsonCoordinateParameterDto))]
    public abstract class ParameterBaseDto : Dto
    {
        [DataMember]
        public string ParameterName { get; set; }
        [DataMember]
        public string NiceName { get; set; }
        [DataMember]
        public string DefaultValue { get; set; }
        [DataMember]
        public string JsonKey { get; set; }
        [DataMember]
        public string JsonValue { get; set; }
        [DataMember]
        public JsonVariableFormatDto JsonVariableFormat { get; set; }
    }

    /// <summary>
    /// Min, Max, Step and SelectedValue are plain doubles with no checks, so nothing here keeps
    /// SelectedValue within Min and Max or on a step.
    /// </summary>
    [DataContract]
    public class RangeParameterDto : ParameterBaseDto
    {
        [DataMember]
        public UnitTypeDto Unit { get; set; }
        [DataMember]
        public double Min { get; set; }
        [DataMember]
        public double Max { get; set; }
        [DataMember]
        public double Step { get; set; }
        [DataMember]
        public double SelectedValue { get; set; }
    }

    [DataContract]
    public class ShapeParameterDto : ParameterBaseDto
    {
        /// <summary>
        /// Starts Coordinates empty; System.Drawing.Point holds integer X and Y values.
        /// </summary>
        public ShapeParameterDto()
        {
            Coordinates = new List<Point>();
        }

        [DataMember]
        public ShapeTypeDto ShapeTypeDto { get; set; }
        [DataMember]
        public IList<Point> Coordinates { get; set; }
    }

    [DataContract]
    public class JsonKeyOnlyParameterDto : ParameterBaseDto
    {
    }

    [DataContract]
    public class JsonFixedParameterDto : ParameterBaseDto
    {
    }

    [DataContract]
    public class MultiOptionsParameterDto : ParameterBaseDto
    {
        /// <summary>
        /// ValueNiceNames starts as an empty dictionary; SelectedValue here is a string, unlike the
        /// double in RangeParameterDto.
        /// </summary>
        public MultiOptionsParameterDto()
        {
            ValueNiceNames = new Dictionary<string, string>();
        }
        [DataMember]
        public string SelectedValue { get; set; }
        [DataMember]
        public IDictionary<string, string> ValueNiceNames { get; set; }

    }

    [DataContract]
    public class StringParameterDto : ParameterBaseDto
    {
        [DataMember]
        public string SelectedValue { get; set; }
    }

    [DataContract]
    public class JsonContextParameterDto : ParameterBaseDto
    {
    }
}
