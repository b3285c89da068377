/*
 * Holds a rule's name and rule type and maps the type to a display color. The constructor sets
 * both properties through the base class's Get/Set storage, and Clone builds a fresh instance from
 * them.
 */
using System;
using System.Windows.Media;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Services.RuleHandling;

namespace Client.Configuration.Rules.RuleHandling.Data
{
    /// <summary>
    /// Represents rule information used for recordings and logs
    /// </summary>
    public class RuleInfoViewModel : Telvonex.UI.Mvvm.ViewModelBase, System.ICloneable
    {
        private const string MotionRecordingColor = "#B5212F";
        private const string ManualRecordingColor = "#F7D413";
        private const string ContinuousRecordingColor = "#1E61A9";

        public RuleInfoViewModel(string name, RuleType ruleType)
        {
            Name = name;
            RuleType = ruleType;
        }

        public string Name
        {
            get => Get<string>();
            set => Set(value);
        }

        public RuleType RuleType
        {
            get => Get<RuleType>();
            set => Set(value);
        }

        /// <summary>
        /// Clone copies only Name and RuleType into a new view model through the constructor.
        /// </summary>
        public object Clone() => new RuleInfoViewModel(Name, RuleType);

        /// <summary>
        /// A null rule and RuleType.Unknown both return red; Motion, Manual and Continuous parse
        /// their hex constants on every call, Event uses a named color, and any other value falls
        /// back to black.
        /// </summary>
        public static Color ColorForRuleType(RuleInfoViewModel rule)
        {
            if (rule == null)
            {
                return Colors.Red;
            }

            switch (rule.RuleType)
            {
                case RuleType.Unknown:
                    return Colors.Red;
                case RuleType.Motion:
                    return (Color)ColorConverter.ConvertFromString(MotionRecordingColor);
                case RuleType.Manual:
                    return (Color)ColorConverter.ConvertFromString(ManualRecordingColor);
                case RuleType.Continuous:
                    return (Color)ColorConverter.ConvertFromString(ContinuousRecordingColor);
                case RuleType.Event:
                    return Colors.DarkSeaGreen;
                default:
                    return Colors.Black;
            }
        }
    }
}
