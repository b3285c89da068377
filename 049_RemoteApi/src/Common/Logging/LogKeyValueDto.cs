/*
 * One key/value pair of a log entry. The private fields are the data members, so they travel as
 * logKey and logValue.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.Logging
{
    [DataContract]
    public class LogKeyValueDto : Dto
    {
        [DataMember]
        private LogKey logKey;

        [DataMember]
        private string logValue;

        public LogKey Key
        {
            get { return logKey; }
            set { logKey = value; }
        }
        
        public string Value
        {
            get { return logValue; }
            set { logValue = value; }
        }
    }
}
