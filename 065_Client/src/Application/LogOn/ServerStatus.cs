/*
 * A mutable record that pairs a server's data with its latest status code and error details.
 */
namespace Client.Application.LogOn
{
    using Client.Configuration.Application.Settings.Servers;
    using Telvonex.Core.Text;

    public class ServerStatus
    {
        public ServerStatus(ServerData serverData)
        {
            this.ServerData = serverData;
        }

        public ServerStatusCode StatusCode { get; private set; }

        public string ErrorDetails { get; private set; }

        public ServerData ServerData { get; set; }

        /// <summary>
        /// Both values are overwritten together, so calling this without errorDetails clears any
        /// earlier details to null.
        /// </summary>
        public void UpdateStatus(ServerStatusCode statusCode, string errorDetails = null)
        {
            this.StatusCode = statusCode;
            this.ErrorDetails = errorDetails;
        }

        public override string ToString()
        {
            // Formats the three properties as name: value pieces and hands them to Txt.I.
            return Txt.I($"{nameof(this.StatusCode)}: {this.StatusCode}", $"{nameof(this.ErrorDetails)}: {this.ErrorDetails}", $"{nameof(this.ServerData)}: {this.ServerData}");
        }
    }
}
