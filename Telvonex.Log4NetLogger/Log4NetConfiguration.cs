using System.Linq;
using System.Xml;
using log4net;
using log4net.Config;
using Telvonex.Core.Logging;
using Telvonex.Log4NetLogger.Private;

namespace Telvonex.Log4NetLogger
{
    /// <summary>
    /// A resolved log4net configuration. Appender settings may be overridden before Activate, which configures
    /// log4net and makes it the sink of Telvonex.Core.Logging.Log.
    /// </summary>
    public class Log4NetConfiguration
    {
        private readonly XmlDocument document = new XmlDocument();

        public Log4NetConfiguration(string xml, Log4NetConfigurationSourceType sourceType)
        {
            document.LoadXml(xml);
            SourceType = sourceType;
        }

        public Log4NetConfigurationSourceType SourceType { get; }

        public void OverrideMaximumFileSizeForAppender(string appenderName, string maximumFileSize)
        {
            SetAppenderValue(appenderName, "maximumFileSize", maximumFileSize);
        }

        public void OverrideThresholdForAppender(string appenderName, string threshold)
        {
            SetAppenderValue(appenderName, "threshold", threshold);
        }

        public void OverrideMaximumHistoryFileAmountForAppender(string appenderName, string maximumHistoryFileAmount)
        {
            SetAppenderValue(appenderName, "maxSizeRollBackups", maximumHistoryFileAmount);
        }

        public void Activate()
        {
            var repository = LogManager.GetRepository(typeof(Log4NetConfiguration).Assembly);
            var root = document.DocumentElement.Name == "log4net"
                ? document.DocumentElement
                : (XmlElement)document.GetElementsByTagName("log4net").Item(0);
            XmlConfigurator.Configure(repository, root);
            Log.SetLogger(new Log4NetLoggerAdapter(repository));
        }

        private void SetAppenderValue(string appenderName, string elementName, string value)
        {
            var appender = document.GetElementsByTagName("appender").OfType<XmlElement>().FirstOrDefault(a => a.GetAttribute("name") == appenderName);
            if (appender == null)
                return;

            var element = appender.GetElementsByTagName(elementName).OfType<XmlElement>().FirstOrDefault();
            if (element == null)
            {
                element = document.CreateElement(elementName);
                appender.AppendChild(element);
            }

            element.SetAttribute("value", value);
        }
    }
}
