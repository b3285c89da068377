/*
 * Marks which form a Measurable takes: samples, range or result.
 */
namespace Telvonex.Brividor.RecordingEngineAmp.Reports
{
    public enum ObservationType
    {
        Sample,
        Range,
        Result
    }
}
