/*
 * Names a topic by its filter text and namespace list, plus a flag for stateful topics; the filter
 * and the namespaces pass through Parameter.RequiresNotNull.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;
namespace Telvonex.Onvif.Events.Properties
{
	public class EventTopic
	{
		public EventTopic(bool isStateful, string filter, IList<string> namespaces)
		{
			Parameter.RequiresNotNull(filter);
			Parameter.RequiresNotNull(namespaces);

			IsStateful = isStateful;
			Filter = filter;
			Namespaces = namespaces;
		}

		public bool IsStateful { get; }
		public string Filter { get; }
		public IList<string> Namespaces { get; }
	}
}
