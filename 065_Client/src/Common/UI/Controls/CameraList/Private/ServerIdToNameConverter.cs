/*
 * One-way binding converter that turns a ServerId into the display name of its server.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.UI.Controls.CameraList.Private
{
    public class ServerIdToNameConverter : IValueConverter
    {
        /// <summary>
        /// Anything other than a ServerId, null included, throws ArgumentException. The server
        /// service is looked up through ServiceLocator on each call. A server with no known
        /// information shows the ServerId's own ToString text instead of a name.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is ServerId))
            {
                throw new ArgumentException("Invalid ServerId");
            }

            var serverInformationService = ServiceLocator.Get<IServerInformationService>();
            ServerInformation serverInformation = serverInformationService.TryGetServerInformation((ServerId) value);
            if (serverInformation == null)
            {
                return value.ToString();
            }

            return serverInformation.Name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
