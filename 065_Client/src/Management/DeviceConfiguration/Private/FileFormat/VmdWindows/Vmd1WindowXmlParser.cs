namespace Client.Management.DeviceConfiguration.Private.FileFormat.VmdWindows
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    ///     Creates and parses Vmd1 windows to and from XML.
    /// </summary>
    internal static class Vmd1WindowXmlParser
    {
        private const string Vmd1List = "Vmd1WindowList";

        private const string Vmd1Element = "Vmd1Window";
        private const string Vmd1ParameterList = "ParameterList";
        private const string Vmd1ParameterElement = "Parameter";
        private const string Vmd1ParameterName = "Name";
        private const string Vmd1ParameterValue = "Value";

        /// <summary>
        ///     Creates a list of Vmd1 window configurations as an XML element.
        /// </summary>
        /// <param name="vmd1Windows">Vmd1 windows to create.</param>
        /// <returns>Vmd1 windows XML element.</returns>
        public static XElement CreateXmlVmd1List(IEnumerable<Vmd1Window> vmd1Windows)
        {
            // An empty input still writes the list element, which reads back as HasResult true
            // with no windows.
            XElement vmd1List = new XElement(Vmd1List);

            foreach (var vmd1Window in vmd1Windows)
            {
                XElement vmd1Entity = new XElement(Vmd1Element);

                XElement vmd1ParameterList = new XElement(Vmd1ParameterList);

                // Fill all configured Vmd1 parameters.
                foreach (var parameter in vmd1Window.Parameters)
                {
                    XElement vmd1Parameter = new XElement(Vmd1ParameterElement);
                    vmd1Parameter.Add(new XElement(Vmd1ParameterName, parameter.Key));
                    vmd1Parameter.Add(new XElement(Vmd1ParameterValue, parameter.Value));

                    vmd1ParameterList.Add(vmd1Parameter);
                }

                // The XElement copy constructor adds a deep copy of the parameter list, so the
                // written content matches the local list.
                vmd1Entity.Add(new XElement(vmd1ParameterList));

                // Add the Vmd1 element under Vmd1 list element.
                vmd1List.Add(vmd1Entity);
            }

            return vmd1List;
        }

        /// <summary>
        ///     Parses Vmd1 windows from XML.
        /// </summary>
        /// <param name="xmlContent">Xml element containing all Vmd1 windows.</param>
        /// <returns>Vmd1 windows result including a list containing all Vmd1 windows, this can be empty.</returns>
        public static Vmd1WindowResult ParseVmd1Windows(XElement xmlContent)
        {
            bool hasResult = false;
            IReadOnlyList<Vmd1Window> vmd1Windows;

            var vmd1List = xmlContent.Element(Vmd1List);

            // Read the list of Vmd1 windows.
            if (vmd1List is not null)
            {
                // ToList parses every window now, in document order, so parse errors surface here
                // rather than on later enumeration.
                vmd1Windows = vmd1List.Elements(Vmd1Element).Select(ParseVmd1Window).ToList();
                hasResult = true;
            }
            else
            {
                // Return an empty list.
                vmd1Windows = new List<Vmd1Window>();
            }

            return new Vmd1WindowResult(hasResult, vmd1Windows);
        }

        /// <summary>
        ///     Parses the Vmd1 window information from XML.
        /// </summary>
        /// <param name="windowElement">Vmd1 window XML element.</param>
        /// <returns>The current Vmd1 window.</returns>
        private static Vmd1Window ParseVmd1Window(XElement windowElement)
        {
            IDictionary<string, string> parameters = new Dictionary<string, string>();

            // A window without a ParameterList reads back with an empty dictionary.
            XElement parameterList = windowElement.Element(Vmd1ParameterList);

            // Read all parameters in this Vmd1 window.
            if (parameterList is not null)
            {
                foreach (XElement vmd1Parameter in parameterList.Elements(Vmd1ParameterElement))
                {
                    var name = XmlHelper.GetElementValue<string>(vmd1Parameter, Vmd1ParameterName);
                    var value = XmlHelper.GetElementValue<string>(vmd1Parameter, Vmd1ParameterValue);

                    // Dictionary.Add throws on a repeated parameter name within one window, which
                    // aborts loading the whole list.
                    parameters.Add(name, value);
                }
            }

            return new Vmd1Window(parameters);
        }
    }
}
