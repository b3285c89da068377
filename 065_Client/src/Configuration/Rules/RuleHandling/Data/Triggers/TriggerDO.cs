/*
 * Abstract base for rule triggers, built like the action base: the trigger type lives in a
 * dependency property set once by the constructor, and subclasses supply a description and a copy.
 */
namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    using System;
    using System.Windows;

    using Telvonex.ClientCommunication.Servers;

    using Client.Common;

    using WindowsClientApi.Services.RuleHandling.Triggers;

    public abstract class TriggerDO : DbDo, ICloneable
    {
        /// <summary>
        /// Registered with TriggerDO as owner, so all trigger subclasses share this one property.
        /// </summary>
        public static readonly DependencyProperty TriggerTypeProperty =
            DependencyProperty.Register("TriggerType", typeof(TriggerType), typeof(TriggerDO));

        protected TriggerDO(int? id, int? version, ServerId serverId, TriggerType type)
            : base(id, version, serverId)
        {
            this.TriggerType = type;
        }

        public TriggerType TriggerType
        {
            get
            {
                return (TriggerType)this.GetValue(TriggerTypeProperty);
            }

            // Private, so within this class only the constructor assigns the type.
            private set
            {
                this.SetValue(TriggerTypeProperty, value);
            }
        }

        public abstract string Description { get; }

        public abstract object Clone();
    }
}
