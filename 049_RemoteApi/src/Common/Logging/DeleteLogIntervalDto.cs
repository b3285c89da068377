/*
 * Data contract holding one integer setting for log deletion.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.Logging
{
    [DataContract]
    public class DeleteLogIntervalDto: Dto
    {
        /// <summary>
        /// The private field, not the property, is the data member, so the wire name is "interval".
        /// </summary>
        [DataMember]
        private int interval;

        public int Interval
        {
            get { return interval; }
            set { interval = value; }
        }

        public DeleteLogIntervalDto(int interval)
        {
            this.interval = interval;
        }

        /// <summary>
        /// A new instance from this constructor leaves the interval at 0.
        /// </summary>
        public DeleteLogIntervalDto()
        {
        }
    }
}
