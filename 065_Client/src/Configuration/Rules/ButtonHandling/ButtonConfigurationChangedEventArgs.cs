/*
 * Event data that pairs a ServerId with a ButtonConfigurationUpdate, built the same way as the
 * binding and state event arguments.
 */
using Telvonex.ClientCommunication.Servers;
using System;

namespace Client.Configuration.Rules.ButtonHandling
{
    public class ButtonConfigurationChangedEventArgs : EventArgs
    {
        #region Binding Constructors

        /// <summary>
        /// Both values are stored as passed and stay fixed, since neither property has a setter.
        /// </summary>
        public ButtonConfigurationChangedEventArgs(ServerId serverId, ButtonConfigurationUpdate update)
        {
            ServerId = serverId;
            Update = update;
        }

        #endregion

        #region Binding Properties

        public ServerId ServerId { get; }

        public ButtonConfigurationUpdate Update { get; }

        #endregion
    }
}
