using System;
using System.IO;
using System.Xml;
using Castle.Core.Resource;
using Castle.Windsor.Configuration.Interpreters;
using CA.Core;
using Server.Common.DatabaseHandling;
using Telvonex.Core.Logging;

namespace Server.Common.CastleHandling
{
    /// <summary>
    /// The server's Castle kernel config: the file named by the option kernelConfig, else KernelConfig.xml beside the
    /// program. The main database's values are added as the properties MainDatabaseFilePath, MainDatabaseUserName and
    /// MainDatabasePassword, which the components take as #{name}.
    /// </summary>
    public static class KernelConfigHandling
    {
        public const string DefaultKernelConfigFileName = "KernelConfig.xml";

        public static XmlInterpreter GetParsedKernelConfig(CommandLineOptions options, DatabaseConfiguration mainDatabaseConfiguration)
        {
            var path = options.HasArgument("kernelConfig")
                ? options.GetOptionArg("kernelConfig")
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DefaultKernelConfigFileName);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The server's kernel config is missing", path);
            }

            Log.Info("Kernel config {0}", path);
            var document = new XmlDocument();
            document.Load(path);
            var root = document.DocumentElement;
            var properties = root["properties"] ?? (XmlElement)root.PrependChild(document.CreateElement("properties"));
            AddProperty(properties, "MainDatabaseFilePath", mainDatabaseConfiguration.FilePath);
            AddProperty(properties, "MainDatabaseUserName", mainDatabaseConfiguration.UserName);
            AddProperty(properties, "MainDatabasePassword", mainDatabaseConfiguration.Password);

            return new XmlInterpreter(new StaticContentResource(document.OuterXml));
        }

        private static void AddProperty(XmlElement properties, string name, string value)
        {
            var property = properties.OwnerDocument.CreateElement(name);
            property.InnerText = value ?? string.Empty;
            properties.AppendChild(property);
        }
    }
}
