namespace Telvonex.MediaStreaming
{
    public class ApplicationDataInformation
    {
        public ApplicationDataInformation(string format)
        {
            this.Format = format ?? string.Empty;
        }

        /// <summary>The content format of the metadata stream, e.g. "application/json".</summary>
        public string Format { get; }

        public override string ToString() => this.Format;
    }
}
