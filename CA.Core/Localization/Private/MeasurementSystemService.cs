using System.Globalization;

namespace CA.Core.Localization.Private
{
    /// <summary>
    /// The measurement system of the user's region.
    /// </summary>
    internal class MeasurementSystemService : IMeasurementSystemService
    {
        public MeasurementSystem GetMeasurementSystem()
        {
            return RegionInfo.CurrentRegion.IsMetric ? MeasurementSystem.Metric : MeasurementSystem.Imperial;
        }
    }
}
