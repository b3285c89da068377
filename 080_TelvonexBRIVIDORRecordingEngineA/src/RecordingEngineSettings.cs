/*
 * Immutable network timeout and sample interval that StartAsync copies into static settings.
 */
namespace Telvonex.Brividor.RecordingEngineAmp
{
    public class RecordingEngineSettings
    {
        public RecordingEngineSettings(double networkTimeout, double sampleInterval)
        {
            NetworkTimeout = networkTimeout;
            SampleInterval = sampleInterval;
        }
        public double NetworkTimeout { get; }
        public double SampleInterval { get; }
    }
}
