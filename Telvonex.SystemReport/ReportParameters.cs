namespace Telvonex.SystemReport
{
    /// <summary>
    /// What a plug-in gets for one report pass: the folder its files go to, and for a client's pass the server the
    /// report is made for (empty otherwise).
    /// </summary>
    public class ReportParameters
    {
        public ReportParameters(string destinationFolder)
        {
            DestinationFolder = destinationFolder;
        }

        public ReportParameters(System.Guid serverId, string destinationFolder)
            : this(destinationFolder)
        {
            ServerId = serverId;
        }

        public string DestinationFolder { get; }

        public System.Guid ServerId { get; }
    }
}
