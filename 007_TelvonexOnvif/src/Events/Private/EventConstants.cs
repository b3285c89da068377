/*
 * Fixed names and two schema namespace URIs, exposed as getter-only static properties that return
 * the same literal on every call.
 */
namespace Telvonex.Onvif.Events.Private
{
	internal static class EventConstants
	{
		public static string DataName { get { return "Data"; } }
		public static string IsPropertyName { get { return "IsProperty"; } }
		public static string KeyName { get { return "Key"; } }
		public static string MessageDescriptionName { get { return "MessageDescription"; } }
		public static string NameName { get { return "Name"; } }
		public static string SourceName { get { return "Source"; } }
		/// <summary>
		/// Lowercase, unlike every other name here, so under a case-sensitive comparison it matches
		/// only a lowercase topic name.
		/// </summary>
		public static string TopicName { get { return "topic"; } }
		public static string UtcTimeName { get { return "UtcTime"; } }
		public static string ValueName { get { return "Value"; } }

		public static string OnvifSchemaUrl { get { return "http://www.onvif.org/ver10/schema"; } }
		public static string OasisTopicSchemaUrl { get { return "http://docs.oasis-open.org/wsn/t-1"; } }
	}
}
