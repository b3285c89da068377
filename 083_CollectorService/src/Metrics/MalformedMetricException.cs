/*
 * Exception that carries only a message, for a metric that is malformed.
 */
namespace CollectorService.Metrics
{
	public class MalformedMetricException : Exception
	{
		public MalformedMetricException(string message) : base(message)
		{
		}
	}
}
