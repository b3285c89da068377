/*
 * Converts PTZ presets to and from XML. Writing builds a PtzPresetList element with one PtzPreset
 * child per preset, each holding Name, Pan, Tilt and Zoom elements. Reading looks for that list as
 * a direct child of the element it is given and rebuilds presets from the same element names. The
 * written list therefore has to sit inside a parent before it can be read back, because passing
 * the list element itself finds no list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Client.Management.DeviceConfiguration.Private.FileFormat.PtzPresets
{
    internal static class PtzPresetXmlParser
    {
        private const string PtzPresetListElement = "PtzPresetList";
        private const string PtzPresetElement = "PtzPreset";
        private const string PtzPresetName = "Name";
        private const string PtzPresetPan = "Pan";
        private const string PtzPresetTilt = "Tilt";
        private const string PtzPresetZoom = "Zoom";

        public static XElement CreateXmlPtzPresetList(IEnumerable<PtzPreset> ptzPresets)
        {
            var xmlPtzPresetListElement = new XElement(PtzPresetListElement);

            // An empty sequence yields an empty list element, which a later read still reports as
            // presets to apply.
            foreach (var ptzPreset in ptzPresets)
            {
                var xmlPtzPresetElement = new XElement(PtzPresetElement);
                xmlPtzPresetElement.Add(new XElement(PtzPresetName, ptzPreset.Name));
                xmlPtzPresetElement.Add(new XElement(PtzPresetPan, ptzPreset.Pan));
                xmlPtzPresetElement.Add(new XElement(PtzPresetTilt, ptzPreset.Tilt));
                xmlPtzPresetElement.Add(new XElement(PtzPresetZoom, ptzPreset.Zoom));

                xmlPtzPresetListElement.Add(xmlPtzPresetElement);
            }

            return xmlPtzPresetListElement;
        }

        public static PtzPresetResult ParsePtzPresets(XElement xmlContent)
        {
            var ptzPresetList = xmlContent.Element(PtzPresetListElement);

            IList<PtzPreset> ptzPresets;
            bool applyPtzPresets = false;
            // The list's presence, even with no presets in it, sets the apply flag; its absence
            // returns an empty list with the flag false.
            if (ptzPresetList != null)
            {
                ptzPresets = ptzPresetList.Elements(PtzPresetElement).Select(ParsePtzPreset).ToList();
                applyPtzPresets = true;
            }
            else
            {
                ptzPresets = new List<PtzPreset>();
            }

            return new PtzPresetResult(applyPtzPresets, ptzPresets);
        }

        private static PtzPreset ParsePtzPreset(XElement presetElement)
        {
            string name = presetElement.GetElementValue<string>(PtzPresetName);
            string pan = presetElement.GetElementValue<string>(PtzPresetPan);
            string tilt = presetElement.GetElementValue<string>(PtzPresetTilt);
            string zoom = presetElement.GetElementValue<string>(PtzPresetZoom);

            return new PtzPreset(name, pan, tilt, zoom);
        }
    }
}
