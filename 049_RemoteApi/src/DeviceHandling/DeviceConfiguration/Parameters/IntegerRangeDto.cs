/*
 * Describes an integer range. Omitting max makes a single-value range, so new IntegerRangeDto(5)
 * gives Min 5 and Max 5.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters
{
    [DataContract]
    public class IntegerRangeDto
    {
        public IntegerRangeDto(int min, int? max = null)
        {
            Min = min;
            Max = max ?? min;
        }

        [DataMember]
        public int Min { get; private set; }

        [DataMember]
        public int Max { get; private set; }
    }
}
