namespace Telvonex.SystemReport
{
    /// <summary>
    /// What a plug-in gets for one report pass: the folder its files go to.
    /// </summary>
    public class ReportParameters
    {
        public ReportParameters(string destinationFolder)
        {
            DestinationFolder = destinationFolder;
        }

        public string DestinationFolder { get; }
    }
}
