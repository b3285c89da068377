/*
 * A multi-binding converter that builds a camera label. It adds the server name through a format
 * resource only when more than one server exists and a server name is given, and otherwise returns
 * the camera name alone.
 */
namespace Client.Common.UI.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class CameraAtServerMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                return string.Empty;
            }

            // The values are expected in the order camera, then server.
            if (values.Length != 2)
            {
                throw new ArgumentException("Expected two input values", nameof(values));
            }

            var camera = values[0] as string;
            var server = values[1] as string;

            // With no camera name, the result is empty whatever the server value is.
            if (string.IsNullOrEmpty(camera))
            {
                return string.Empty;
            }

            var serverInformationService = Telvonex.ClientCommunication.Prism.ServiceLocator.Get<Telvonex.ClientCommunication.Servers.IServerInformationService>();

            if (serverInformationService.HasMoreThanOneServer && !string.IsNullOrEmpty(server))
            {
                return string.Format(culture, Properties.Resources.ViewFrameControl_CameraAtServer, camera, server);
            }

            return camera;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only, so any binding that writes back gets this exception.
            throw new NotSupportedException();
        }
    }
}
