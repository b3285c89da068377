/*
 * Holds a button's editable settings as a change-notifying model, with each property value stored
 * through the Notifier base's Get and Set. The Label, ToolTip, IsToggleButton and UntoggleLabel
 * setters also raise notifications for the derived display texts that read them, so views bound to
 * those texts stay current. Equality, both operators and the hash code use only Id and ServerId
 * and ignore label, tooltip and state. Clone keeps that identity, while Copy sets Id and Version
 * to zero on the same server.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Text;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Rules.ButtonHandling
{
    public class ButtonConfiguration : Notifier, IFilterable
    {
        public ButtonConfiguration(int? id, ServerId serverId, int version, string label, string toolTip, bool isToggleButton, string untoggleLabel, ButtonState buttonState)
        {
            Id = id;
            ServerId = serverId;
            Version = version;
            Label = label;
            ToolTip = toolTip;
            IsToggleButton = isToggleButton;
            UntoggleLabel = untoggleLabel;
            ButtonState = buttonState;
        }

        public int? Id { get; }

        public ServerId ServerId { get; }

        public int Version { get; } //// Used to check if the user has edited (and saved) new configuration after the client model was created

        public string Label
        {
            get => Get<string>();
            set
            {
                Set(value);
                // Label appears in both LabelDisplayText and TooltipDisplayText, so both are
                // announced here.
                OnPropertiesChanged(nameof(LabelDisplayText), nameof(TooltipDisplayText));
            }
        }

        public string ToolTip
        {
            get => Get<string>();
            set
            {
                Set(value);
                OnPropertyChanged(nameof(TooltipDisplayText));
            }
        }

        public bool IsToggleButton
        {
            get => Get<bool>();
            set
            {
                Set(value);
                OnPropertyChanged(nameof(LabelDisplayText));
            }
        }

        public string UntoggleLabel
        {
            get => Get<string>();
            set
            {
                Set(value);
                OnPropertyChanged(nameof(LabelDisplayText));
            }
        }

        public ButtonState ButtonState
        {
            get => Get<ButtonState>();
            set => Set(value);
        }

        /// <summary>
        /// For example, a toggle button with Label "On" and UntoggleLabel "Off" shows "On/Off"; a
        /// plain button shows only Label.
        /// </summary>
        public string LabelDisplayText =>
            IsToggleButton ? string.Format(CultureInfo.CurrentCulture, "{0}/{1}", Label, UntoggleLabel) : Label;

        /// <summary>
        /// A null or empty ToolTip falls back to Label alone; Label "Start" with ToolTip "gate"
        /// gives "Start (gate)".
        /// </summary>
        public string TooltipDisplayText => 
            string.IsNullOrEmpty(ToolTip) ? Label : string.Format(CultureInfo.CurrentCulture, "{0} ({1})", Label, ToolTip);

        public static bool operator==(ButtonConfiguration me, ButtonConfiguration other)
        {
            return Equals(me, other);
        }

        public static bool operator!=(ButtonConfiguration me, ButtonConfiguration other)
        {
            return !Equals(me, other);
        }

        public override string ToString()
        {
            return Txt.I($"{Id} - {LabelDisplayText}");
        }

        public ButtonConfiguration Clone()
        {
            return new ButtonConfiguration(Id, ServerId, Version, Label, ToolTip, IsToggleButton, UntoggleLabel, ButtonState);
        }

        public ButtonConfiguration Copy()
        {
            // Unlike Clone, the result has Id 0 and Version 0, so it equals this instance only
            // when this Id is also 0.
            return new ButtonConfiguration(0, ServerId, 0, Label, ToolTip, IsToggleButton, UntoggleLabel, ButtonState);
        }
        
        public object[] GetFilterableObjects()
        {
            return new object[] { LabelDisplayText };
        }

        public override bool Equals(object obj)
        {
            // A null argument, or one that is not a ButtonConfiguration, is never equal.
            if (obj is not ButtonConfiguration unit || obj is null)
            {
                return false;
            }

            // Instances with the same Id and ServerId are equal even when their labels or states
            // differ; two null Ids count as the same Id.
            return ReferenceEquals(this, unit) || (Id == unit.Id && ServerId == unit.ServerId);
        }

        public override int GetHashCode()
        {
            // A null Id hashes like 0, which keeps equal instances, having the same Id and
            // ServerId, at the same hash.
            return (Id ?? 0).GetHashCode() ^ ServerId.GetHashCode();
        }
    }
}
