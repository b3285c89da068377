/*
 * JSON shapes posted to add an external data record or to register an external data source. Each
 * request wraps its payload under one named root property, and the JsonProperty names here fix the
 * field names on the wire.
 */
using Newtonsoft.Json;
using System;

namespace Lpr.Plugin.ExternalData
{
	/// <summary>
	/// OptIn means only members marked with JsonProperty are serialized.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class AddExternalDataRequest
	{
		[JsonProperty("addExternalDataRequest")]
		public ExternalDataRequest ExternalDataRequest { get; set; }
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class ExternalDataRequest
	{
		[JsonProperty("occurrenceTime")]
		public DateTime OccurrenceTime { get; set; }

		[JsonProperty("source")]
		public string Source { get; set; }

		[JsonProperty("externalDataType")]
		public string ExternalDataType { get; set; }

		[JsonProperty("data")]
		public Data Data { get; set; }
	}
	
	[JsonObject(MemberSerialization.OptIn)]
	public class Data
	{
		/// <summary>
		/// The JSON key contains a space, so it has to be matched exactly as written.
		/// </summary>
		[JsonProperty("License plate")]
		public string LicensePlate { get; set; }
	}

	//External Data Source
	public class AddExternalDataSourceRequest
	{
		[JsonProperty("addExternalDataSourceRequest")]
		public ExternalDataSourceData ExternalDataSourceData { get; set; }
	}

	public class ExternalDataSourceData
	{
		[JsonProperty("key")]
		public string Key { get; set; }
		[JsonProperty("name")]
		public string Name { get; set; }
		[JsonProperty("pluginId")]
		public string PluginId { get; set; }
	}
}
