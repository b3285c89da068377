/*
 * Abstract base for rule actions that stores the action type in a WPF dependency property set at
 * construction. Subclasses supply a display description and a copy.
 */
namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    using System;
    using System.Windows;

    using Telvonex.ClientCommunication.Servers;

    using Client.Common;

    using WindowsClientApi.Services.RuleHandling.Actions;

    public abstract class ActionDO : DbDo, ICloneable
    {
        /// <summary>
        /// Registered with ActionDO as owner and without metadata, so every subclass shares this
        /// one property.
        /// </summary>
        public static readonly DependencyProperty ActionTypeProperty =
            DependencyProperty.Register("ActionType", typeof(ActionType), typeof(ActionDO));

        protected ActionDO(int? id, int? version, ServerId serverId, ActionType type)
            : base(id, version, serverId)
        {
            this.ActionType = type;
        }

        public ActionType ActionType
        {
            get
            {
                return (ActionType)this.GetValue(ActionTypeProperty);
            }

            // Private, so within this class only the constructor assigns the type.
            private set
            {
                this.SetValue(ActionTypeProperty, value);
            }
        }

        public abstract string Description { get; }

        public abstract object Clone();
    }
}
