/*
 * Serializes device description documents to indented UTF-8 XML text and reads the device's unique
 * name from them for USN headers.
 */
namespace Telvonex.Net.Ssdp.Private.Common
{
	using System.IO;
	using System.Linq;
	using System.Xml;
	using System.Xml.Linq;

	static class XmlFileHelper
	{
		public static string SerializeToXmlString(XDocument deviceDescription)
		{
			using (var memoryStream = new MemoryStream())
			{
				var settings = new XmlWriterSettings
					{
						Encoding = SsdpConstants.SsdpEncoding,
						Indent = true,
					};

				// The writer's using block ends before the stream is read, so all of its output is
				// flushed into the stream.
				using (XmlWriter writer = XmlWriter.Create(memoryStream, settings))
				{
					deviceDescription.Save(writer);
					writer.Flush();
				}

				memoryStream.Position = 0;

				// Byte-order-mark detection lets the reader skip the UTF-8 preamble, so the
				// returned text begins with the XML content itself.
				using (var streamReader = new StreamReader(memoryStream, SsdpConstants.SsdpEncoding, true))
				{
					return streamReader.ReadToEnd();
				}
			}
		}

		public static string GetUniqueDeviceName(XDocument xmlDescription)
		{
			// Taking the descendants of descendants skips the root element, so the first device
			// element below the root, in document order, is used.
			var firstOrDefault = xmlDescription.Descendants().Descendants().Where(node => node.Name == XmlNodeNames.Device).FirstOrDefault();

			if (firstOrDefault != null)
			{
				// A missing or empty UDN element yields an empty string.
				return TryGetStringValue(firstOrDefault.Element(XmlNodeNames.UniqueDeviceName));
			}

			return string.Empty;
		}

		static string TryGetStringValue(XElement element)
		{
			if (element == null || string.IsNullOrEmpty(element.Value))
				return string.Empty;

			return element.Value;
		}
	}
}
