/*
 * Shape parameter holding a list of coordinate pairs, the selected pair and the shape type from
 * the API.
 */
using System;
using System.Collections.Generic;
using WindowsClientApi.Services.OnScreenControl;

namespace Client.Views.OnScreenControl
{
    public class ShapeParameter : ParameterBase
    {
        public IList<Tuple<double, double>> Coordinates { get; set; }

        public Tuple<double, double> SelectedValue { get; set; }

        public ShapeTypeDto ShapeType { get; set; }
    }
}
