namespace Client.Management.DeviceConfiguration.Private.FileFormat.StreamProfiles
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Client.Properties;

    /// <summary>
    ///     Parses whole stream profile or a single stream profile from and to XML.
    /// </summary>
    internal static class StreamProfileXmlParser
    {
        private const string StreamProfileListElement = "StreamProfileList";
        private const string StreamProfileElement = "StreamProfile";
        private const string StreamProfileName = "Name";
        private const string StreamProfileDescription = "Description";
        private const string StreamProfileParameters = "Parameters";
        private const string StreamProfileDefaultName = "DefaultName";
        private const string StreamProfileIsDefault = "IsDefault";

        /// <summary>
        ///     Creates a stream profile list as an XML element.
        /// </summary>
        /// <param name="streamProfiles">Stream profiles to create.</param>
        /// <returns>Stream profiles XML element.</returns>
        public static XElement CreateXmlStreamProfileList(IEnumerable<StreamProfile> streamProfiles)
        {
            XElement streamProfileList = new XElement(StreamProfileListElement);

            foreach (var streamProfile in streamProfiles)
            {
                XElement streamProfileElement = new XElement(StreamProfileElement);
                streamProfileElement.Add(new XElement(StreamProfileName, streamProfile.Name));
                streamProfileElement.Add(new XElement(StreamProfileDescription, streamProfile.Description));
                streamProfileElement.Add(new XElement(StreamProfileParameters, streamProfile.Parameters));
                // The bool is written as "true" or "false", which bool.Parse accepts when reading
                // back.
                streamProfileElement.Add(new XElement(StreamProfileIsDefault, streamProfile.IsDefault));
                // DefaultName is written only for default profiles, matching the reader, which
                // looks for it only when IsDefault is true.
                if (streamProfile.IsDefault)
                {
                    streamProfileElement.Add(new XElement(StreamProfileDefaultName, streamProfile.DefaultName));
                }

                streamProfileList.Add(streamProfileElement);
            }

            return streamProfileList;
        }

        /// <summary>
        ///     Parses stream profiles from XML.
        /// </summary>
        /// <param name="xmlContent">XML element containing all stream profiles.</param>
        /// <returns>Stream profile result including a list containing all stream profiles, this can be empty.</returns>
        public static StreamProfileResult ParseStreamProfiles(XElement xmlContent)
        {
            bool applyStreamProfiles = false;
            IList<StreamProfile> streamProfiles;

            var streamProfileList = xmlContent.Element(StreamProfileListElement);
            if (streamProfileList is not null)
            {
                streamProfiles = streamProfileList.Elements(StreamProfileElement)
                                                   .Select(ParseStreamProfile)
                                                   .ToList();
                applyStreamProfiles = true;
            }
            else
            {
                // Return an empty list.
                streamProfiles = new List<StreamProfile>();
            }

            // The check also runs on an empty or missing list, which always passes.
            if (!IsAcceptable(streamProfiles))
            {
                throw new ConfigurationFileParseException(Resources.StreamProfileXmlParser_Invalid_stream_profiles);
            }

            return new StreamProfileResult(applyStreamProfiles, streamProfiles);
        }

        /// <summary>
        ///     Parses a Stream Profile information from XML.
        /// </summary>
        /// <param name="profileElement">Stream profile XML element.</param>
        /// <returns>The current Stream profile.</returns>
        private static StreamProfile ParseStreamProfile(XElement profileElement)
        {
            string name = XmlHelper.GetElementValue<string>(profileElement, StreamProfileName);
            string description = XmlHelper.GetElementValue<string>(profileElement, StreamProfileDescription);
            string parameters = XmlHelper.GetElementValue<string>(profileElement, StreamProfileParameters);
            // bool.Parse accepts only "true" or "false", ignoring case and surrounding whitespace.
            // Any other text throws and stops the load.
            bool isDefault = bool.Parse(XmlHelper.GetElementValue<string>(profileElement, StreamProfileIsDefault));

            string defaultName = string.Empty;
            if (isDefault)
            {
                defaultName = XmlHelper.GetElementValue<string>(profileElement, StreamProfileDefaultName);
            }

            return new StreamProfile(name, description, parameters, defaultName, isDefault);
        }

        /// <summary>
        /// Returns false when two or more default profiles share one DefaultName.
        /// </summary>
        private static bool IsAcceptable(IEnumerable<StreamProfile> streamProfiles)
        {
            // Check if multiple default profiles with the same name exists
            bool invalidConfig = streamProfiles.Where(s => s.IsDefault)
                                        .GroupBy(x => x.DefaultName)
                                        .Any(group => group.Count() > 1);

            return invalidConfig == false;
        }
    }
}
