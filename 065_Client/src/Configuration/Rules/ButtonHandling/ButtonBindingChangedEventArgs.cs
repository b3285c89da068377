/*
 * Event data that pairs a ServerId with the BindingUpdate it concerns, handed to handlers as a
 * standard EventArgs subclass.
 */
using Telvonex.ClientCommunication.Servers;
using System;

namespace Client.Configuration.Rules.ButtonHandling
{
    public class ButtonBindingChangedEventArgs : EventArgs
    {
        #region Binding Constructors

        /// <summary>
        /// Both values are stored as given, and the get-only properties cannot be reassigned
        /// afterwards.
        /// </summary>
        public ButtonBindingChangedEventArgs(ServerId serverId, BindingUpdate update)
        {
            ServerId = serverId;
            Update = update;
        }

        #endregion

        #region Binding Properties

        public ServerId ServerId { get; }

        public BindingUpdate Update { get; }

        #endregion
    }
}
