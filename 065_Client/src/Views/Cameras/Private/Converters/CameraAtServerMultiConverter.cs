namespace Client.Views.Cameras.Private.Converters
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows.Data;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;

    using Client.Properties;

    /// <summary>
    /// Converts camera name and server name into "Camera at Server" if there are multiple connected servers.
    /// Otherwise it only returns the camera name.
    /// If the camera name is null or empty, string.Empty is returned.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Naming", 
        "CA1704:IdentifiersShouldBeSpelledCorrectly",
        MessageId = "Multi", 
        Justification = "Using Multi as this word is used in the interface.")]
    public class CameraAtServerMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null array yields an empty string, but a wrong-sized array throws, so callers must
            // bind exactly name then server.
            if (values == null)
            {
                return string.Empty;
            }

            if (values.Length != 2)
            {
                throw new ArgumentException("Expected two input values", "values");
            }

            // Values that are not strings are treated as null instead of throwing.
            var name = values[0] as string;
            var server = values[1] as string;

            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }

            // The server count is read on every conversion, so the text only updates when a bound
            // value changes, not when servers connect or disconnect.
            var serverInformationService = ServiceLocator.Get<IServerInformationService>();
            if (serverInformationService.HasMoreThanOneServer && !string.IsNullOrEmpty(server))
            {
                // The resource format puts the name at {0} and the server at {1}. An empty server
                // name falls back to showing the name alone.
                return string.Format(culture, Resources.ViewFrameControl_CameraAtServer, name, server);
            }

            return name;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
