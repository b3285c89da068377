/*
 * Lets settings dictionaries be stored as XML: each entry becomes an item element holding a key
 * element and a value element, and the key and value are written with an XmlSerializer for their
 * own types. The two closed subclasses store flyout widths keyed by FlyoutId and a FlyoutId keyed
 * by WorkspaceIdentifier. ReadXml expects the reader on the dictionary's own start element and
 * adds to any entries already present.
 */
#region

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Schema;
using System.Xml.Serialization;
using Client.Common.Flyout;
using Client.Application.Workspace;

#endregion

namespace Client.Configuration.Application.Settings
{
	/// <summary>
	/// One dictionary for each screen. Key is the flyoutId value is the flyout width.
	/// </summary>
	[Serializable]
	[XmlRoot("FlyoutSettingsDictionary")]
	public class FlyoutWidthSettingsDictionary : SerializableDictionary<FlyoutId, double>
	{
		#region Constructors and Destructors

		public FlyoutWidthSettingsDictionary()
		{
		}

		protected FlyoutWidthSettingsDictionary(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion
	}

	[Serializable]
	[XmlRoot("FlyoutSettingsDictionary")]
	public class FlyoutSettingsDictionary : SerializableDictionary<WorkspaceIdentifier, FlyoutId>
	{
		#region Constructors and Destructors

		public FlyoutSettingsDictionary()
		{
		}

		protected FlyoutSettingsDictionary(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
		#endregion
	}

	[Serializable]
	public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
	{
		#region Constructors and Destructors

		public SerializableDictionary()
		{
		}

		protected SerializableDictionary(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion

		#region Interface Implementations

		#region IXmlSerializable

		public XmlSchema GetSchema()
		{
			return null;
		}

		#endregion

		#endregion

		#region Methods

		/// <summary>
		/// <para>Uses serialization to read xml from a reader and reconstruct the object.</para>
		/// </summary>
		/// <param name="reader">The reader to use.</param>
		public void ReadXml(System.Xml.XmlReader reader)
		{
			var keySerializer = new XmlSerializer(typeof(TKey));
			var valueSerializer = new XmlSerializer(typeof(TValue));
			// An empty element such as <FlyoutSettingsDictionary/> has no end tag, so it must be
			// detected before Read; otherwise the final ReadEndElement would fail.
			var wasEmpty = reader.IsEmptyElement;
			reader.Read();

			if (wasEmpty)
			{
				return;
			}

			// Each child is assumed to be an item element; any other element name makes
			// ReadStartElement throw.
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.ReadStartElement("item");

				reader.ReadStartElement("key");
				var key = (TKey)keySerializer.Deserialize(reader);
				reader.ReadEndElement();

				reader.ReadStartElement("value");
				var value = (TValue)valueSerializer.Deserialize(reader);
				reader.ReadEndElement();

				// Add throws if the XML repeats a key, so duplicate entries stop the whole read.
				Add(key, value);

				reader.ReadEndElement();
				// Skips whitespace between items so the loop's NodeType check sees the next item
				// or the closing tag.
				reader.MoveToContent();
			}

			// Consumes the dictionary's closing tag, leaving the reader just past this object.
			reader.ReadEndElement();
		}

		/// <summary>
		/// <para>Uses serialization to write the object to an xml writer.</para>
		/// </summary>
		/// <param name="writer">The writer to use.</param>
		public void WriteXml(System.Xml.XmlWriter writer)
		{
			var keySerializer = new XmlSerializer(typeof(TKey));
			var valueSerializer = new XmlSerializer(typeof(TValue));

			// No wrapper element is written here; the enclosing element comes from the caller, and
			// entries follow the dictionary's enumeration order.
			foreach (var key in Keys)
			{
				writer.WriteStartElement("item");

				writer.WriteStartElement("key");
				keySerializer.Serialize(writer, key);
				writer.WriteEndElement();

				writer.WriteStartElement("value");
				var value = this[key];
				valueSerializer.Serialize(writer, value);
				writer.WriteEndElement();

				writer.WriteEndElement();
			}
		}

		#endregion
	}
}
