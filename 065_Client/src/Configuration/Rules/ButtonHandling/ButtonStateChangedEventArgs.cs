/*
 * Event data that carries a ButtonStateUpdate together with the ServerId it belongs to, for
 * handlers of button state changes.
 */
using Telvonex.ClientCommunication.Servers;
using System;

namespace Client.Configuration.Rules.ButtonHandling
{
    public class ButtonStateChangedEventArgs : EventArgs
    {
        #region Binding Constructors

        public ButtonStateChangedEventArgs(ServerId serverId, ButtonStateUpdate update)
        {
            ServerId = serverId;
            Update = update;
        }

        #endregion

        #region Binding Properties

        /// <summary>
        /// This property is get-only, so the id set in the constructor stays the same for the life
        /// of this object.
        /// </summary>
        public ServerId ServerId { get; }

        public ButtonStateUpdate Update { get; }

        #endregion
    }
}
