/*
 * How a set of samples is reduced to a single number.
 */
namespace Telvonex.Brividor.RecordingEngineAmp.Reports
{
    enum ValueType
    {
        Average,
        Sum,
        Last,
        Max,
        Min
    }
}
