using System.IO;
using log4net.Core;
using log4net.Layout.Pattern;

namespace Lannetor.Component.Config.Logging
{
    /// <summary>
    /// Represents a custom converter for log file naming.
    /// </summary>
    public class FileNamePatternConverter : PatternLayoutConverter
    {
        /// <summary>
        /// Converts the logging event to a string representation.
        /// </summary>
        /// <param name="writer">The text writer to write the converted string to.</param>
        /// <param name="loggingEvent">The logging event to convert.</param>
        protected override void Convert(TextWriter writer, LoggingEvent loggingEvent)
        {
            // Strip the nested type part from the class name
            writer.Write(loggingEvent.LocationInformation.ClassName
                .Split('+')[0]);
        }
    }
}
