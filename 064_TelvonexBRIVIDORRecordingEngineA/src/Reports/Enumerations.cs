namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Reports
{
    /// <summary>
    /// Test result enumeration.
    /// </summary>
    public enum TestResult
    {
        /// <summary>
        /// Unknown test result.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Passed test.
        /// </summary>
        Passed,

        /// <summary>
        /// Failed test.
        /// </summary>
        Failed,

        /// <summary>
        /// Cancelled test.
        /// </summary>
        Cancelled,
    }

    /// <summary>
    /// Observation enumeration.
    /// </summary>
    public enum ObservationType
    {
        /// <summary>
        /// A sample observation containing a list of values.
        /// </summary>
        Sample = 0,

        /// <summary>
        /// A range observation containing single min and max values.
        /// </summary>
        Range,

        /// <summary>
        /// A result observation containing a single value.
        /// </summary>
        Result,
    }  
  
    /// <summary>
    /// Value enumeration. Used when converting sample values to a time-value pair.
    /// </summary>
    internal enum ValueType
    {
        /// <summary>
        /// Value to be calculated as an average.
        /// </summary>
        Average = 0,

        /// <summary>
        /// Value to be calculated as an sum.
        /// </summary>
        Sum,

        /// <summary>
        /// Value should be set to the last value.
        /// </summary> 
        Last,

        /// <summary>
        /// Value should be set to max within a time-value pair.
        /// </summary>
        Max,

        /// <summary>
        /// Value should be set to min within a time-value pair.
        /// </summary>             
        Min,
    }
}
