/*
 * Represents one event received from a device: its topic, three name-to-value maps for source, key
 * and data, the device's own event time and the system receive time. The constructor passes every
 * reference argument through Parameter.RequiresNotNull before storing it. Both text methods build
 * their output through Txt.I and show only the time of day, with milliseconds, of DeviceEventTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Text;
namespace Telvonex.Onvif.Events
{
    public class EventOccurrence
    {
        public EventOccurrence(string topic, Dictionary<string, string> source, Dictionary<string, string> key, Dictionary<string, string> data, DateTime deviceEventTime, DateTime systemReceiveTime)
        {
            Parameter.RequiresNotNull(topic);
            Parameter.RequiresNotNull(source);
            Parameter.RequiresNotNull(key);
            Parameter.RequiresNotNull(data);

            Topic = topic;
            Source = source;
            Key = key;
            Data = data;
            DeviceEventTime = deviceEventTime;
            SystemReceiveTime = systemReceiveTime;
        }

        #region Properties

        public string Topic { get; }
        public Dictionary<string, string> Source { get; }
        public Dictionary<string, string> Key { get; }
        public Dictionary<string, string> Data { get; }
        public DateTime DeviceEventTime { get; }
        public DateTime SystemReceiveTime { get; }

        #endregion

        #region ToString

        public override string ToString()
        {
            return Txt.I($"Device event {this.Topic} at {this.DeviceEventTime:HH:mm:ss.fff}");
        }

        /// <summary>
        /// Joins the pairs of Source, then Key, then Data, each written as "(name: value)" with ",
        /// " between them. For example, Source {Token: 1} and Data {State: true} give "Device event
        /// T (Token: 1), (State: true) at 14:03:07.250", and empty maps add nothing.
        /// </summary>
        public string ToDetailedString()
        {
            var dictionaryList = new List<Dictionary<string, string>> { Source, Key, Data };
            var valueListString = string.Join(", ", dictionaryList.SelectMany(GetValuePairTexts));
            return Txt.I($"Device event {this.Topic} {valueListString} at {this.DeviceEventTime:HH:mm:ss.fff}");
        }

        private static IEnumerable<string> GetValuePairTexts(Dictionary<string, string> dictionary)
        {
            return dictionary.Select(pair => Txt.I($"({pair.Key}: {pair.Value})"));
        }

        #endregion
    }
}
