/*
 * Tells the caller whether the user chose to retry the log-on or to change servers.
 */
namespace Client.Application.LogOn.Private.UI
{
	public class MultipleLogOnFailedControlResult
	{
		public MultipleLogOnFailedControlResult(bool shouldRetry)
		{
			this.ShouldRetry = shouldRetry;
		}

		public bool ShouldRetry { get; private set; }
	}
}
