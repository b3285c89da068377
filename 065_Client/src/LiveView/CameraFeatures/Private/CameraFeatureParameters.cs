/*
 * Parameter shapes for camera features: a shared base with name, display name, default and type
 * tag, plus string, multi-option, numeric range and shape variants.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Client.LiveView.CameraFeatures.Private
{
    public class StringParameter : ParameterBase
    {
        public string SelectedValue { get; set; }
    }

    public class MultiOptionValue
    {
        public MultiOptionValue(string name, string niceName)
        {
            Name = name;
            NiceName = niceName;
        }

        /// <summary>
        /// Sent as the selected value; NiceName is only shown as a menu header.
        /// </summary>
        public string Name { get; set; }

        public string NiceName { get; set; }
    }

    public class MultiOptionParameter : ParameterBase
    {
        public IList<MultiOptionValue> Values { get; set; }

        /// <summary>
        /// Holds a MultiOptionValue Name, not its display name.
        /// </summary>
        public string SelectedValue { get; set; }
    }

    public class RangeParameter : ParameterBase
    {
        public double Maximum { get; set; }

        public double Minimum { get; set; }

        public double Step { get; set; }

        public double SelectedValue { get; set; }
    }

    public abstract class ParameterBase
    {
        public string ParameterName { get; set; }

        public string NiceName { get; set; }

        public string DefaultValue { get; set; }

        public ParameterType ParameterType { get; set; }
    }

    public class ShapeParameter : ParameterBase
    {
        /// <summary>
        /// One shape class serves coordinate, line, box and polygon inputs.
        /// </summary>
        public IList<Point> Coordinates { get; set; }
    }
}
