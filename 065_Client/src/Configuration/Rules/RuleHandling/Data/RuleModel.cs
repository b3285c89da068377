/*
 * Holds a rule's name, triggers, actions, schedule and status flags in the DatabaseModel property
 * store. Clone keeps Id and Version and fills the new object through the base Update, whereas Copy
 * leaves them null and duplicates each trigger and action with Copy. UpdateObject takes state from
 * another RuleModel unless its version is older, refilling the trigger and action collections with
 * clones. The BadConfiguration and IsUpdating setters also write CanBeEnabled, so code that
 * restores all three sets CanBeEnabled last.
 */
using Telvonex.ClientCommunication.Servers;
namespace Client.Configuration.Rules.RuleHandling.Data;

using System;
using System.Linq;
using Actions;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CA.Core.Text;
using Client.Common;
using Client.Configuration.Schedules.Models;
using Triggers;
using static Telvonex.Core.Text.Txt;

/// <summary>
/// Rule model object
/// </summary>
public class RuleModel :
    DatabaseModel,
    ICloneable,
    IFilterable
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RuleModel"/> class.
    /// </summary>
    public RuleModel(int? id, int? version, ServerId serverId)
        : base(id, version, serverId)
    {
        Triggers = new ConcurrentObservableCollection<TriggerModel>();
        Actions = new ConcurrentObservableCollection<ActionModel>();
        Schedule = new ScheduleModel { ScheduleType = ScheduleType.Always };
        IsCustomizable = true;
        // Setting BadConfiguration and IsUpdating to false each leaves CanBeEnabled true, which
        // the next line confirms.
        BadConfiguration = false;
        IsUpdating = false;
        CanBeEnabled = true;
    }

    /// <summary>
    /// Rule name
    /// </summary>
    public string Name
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Joins trigger descriptions with single spaces, so triggers described as A and B give "A B",
    /// and no triggers give an empty string.
    /// </summary>
    public string SortAndFilterTriggerText =>
        string.Join(" ", Triggers.Select(t => t.Description).ToList());

    public string SortAndFilterActionText =>
        string.Join(" ", Actions.Select(t => t.Description).ToList());

    /// <summary>
    /// Triggers used in rule
    /// </summary>
    public ConcurrentObservableCollection<TriggerModel> Triggers
    {
        get => Get<ConcurrentObservableCollection<TriggerModel>>();
        set => Set(value);
    }

    /// <summary>
    /// Actions to preform when rule is activate
    /// </summary>
    public ConcurrentObservableCollection<ActionModel> Actions
    {
        get => Get<ConcurrentObservableCollection<ActionModel>>();
        set => Set(value);
    }

    /// <summary>
    /// Schedule used when rule is activate
    /// </summary>
    public ScheduleModel Schedule
    {
        get => Get<ScheduleModel>();
        set => Set(value);
    }

    /// <summary>
    /// Is the rule enabled
    /// </summary>
    public bool IsEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Is this rule customizable by the user
    /// </summary>
    public bool IsCustomizable
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Will indicate if something about the rule's configuration is wrong.
    /// Essentially false until proven otherwise.
    /// </summary>
    public bool BadConfiguration
    {
        get => Get<bool>();
        set
        {
            // Storing true blocks enabling, and storing false allows it again.
            CanBeEnabled = !value;
            Set(value);
        }
    }

    /// <summary>
    /// Will indicate if something about the rule is updating.
    /// Essentially false until proven otherwise.
    /// </summary>
    public bool IsUpdating
    {
        get => Get<bool>();
        set
        {
            // While the configuration is bad, changes to the update state leave CanBeEnabled
            // false; otherwise updating true blocks enabling and false allows it.
            if (!BadConfiguration)
            {
                CanBeEnabled = !value;
            }

            Set(value);
        }
    }

    /// <summary>
    /// Indicates if the rule can be enabled.
    /// Essentially true until proven otherwise.
    /// </summary>
    public bool CanBeEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Should all triggers be active for this rule to activate.
    /// </summary>
    public bool RequireAllTriggers
    {
        get => Get<bool>();
        set
        {
            // Every assignment is logged, including those made by Copy and UpdateObject, which
            // assign Name first so the message names the rule.
            Log.Info($"Action rule '{Name}' set to activate with {(value ? "all" : "any")} triggers ({(value ? "AND" : "OR")}).");
            Set(value);
        }
    }

    public void HandleRaiseAlarm(bool isAlarmEnabled, string? triggerSourceId, string triggerSourceName)
    {
        if (isAlarmEnabled)
        {
            // Adds at most one alarm action; a null triggerSourceId leaves the title as just
            // "Predefined".
            if (!Actions.Any(a => a is AlarmActionModel))
            {
                Actions.Add(new AlarmActionModel(null, null, ServerId)
                {
                    Title = "Predefined" + triggerSourceId,
                    AlarmDescription = triggerSourceName ?? ""
                });
            }
        }
        else
        {
            // ToList snapshots every alarm action first, so removal does not modify the collection
            // during enumeration.
            Actions.Where(a => a is AlarmActionModel).ToList().ForEach(a => Actions.Remove(a));
        }
    }

    public void HandleMobileNotification(bool isMobileNotificationEnabled, int? cameraId, string triggerSourceName)
    {
        if (isMobileNotificationEnabled)
        {
            if (!Actions.Any(a => a is MobileAppNotificationActionModel))
            {
                Actions.Add(new MobileAppNotificationActionModel(null, null, ServerId)
                {
                    NotificationMessage = triggerSourceName ?? "",
                    AssociatedCameraId = cameraId
                });
            }
        }
        else
        {
            Actions.Where(a => a is MobileAppNotificationActionModel).ToList().ForEach(a => Actions.Remove(a));
        }
    }

    /// <inheritdoc />
    public object Clone()
    {
        // Keeps the same Id, Version and ServerId and lets the base Update fill in the rest from
        // this rule.
        var cloned = new RuleModel(Id, Version, ServerId);
        cloned.Update(this, null, true);

        return cloned;
    }

    /// <inheritdoc />
    public object Copy()
    {
        // Id and Version are null, so the copy is a new record; CanBeEnabled is listed after
        // BadConfiguration and IsUpdating because their setters overwrite it.
        var cloned = new RuleModel(null, null, ServerId)
        {
            IsEnabled = IsEnabled,
            Name = Name,
            IsCustomizable = IsCustomizable,
            BadConfiguration = BadConfiguration,
            IsUpdating = IsUpdating,
            CanBeEnabled = CanBeEnabled
        };

        if (Schedule != null)
        {
            // If Schedule is null, the copy keeps the constructor's Always schedule.
            cloned.Schedule = Schedule.Clone() as ScheduleModel;
        }

        foreach (TriggerModel trigger in Triggers)
        {
            cloned.Triggers.Add(trigger.Copy() as TriggerModel);
        }

        cloned.RequireAllTriggers = RequireAllTriggers;

        foreach (ActionModel action in Actions)
        {
            cloned.Actions.Add(action.Copy() as ActionModel);
        }

        return cloned;
    }

    /// <inheritdoc />
    public object[] GetFilterableObjects()
    {
        // Returns the values searched by filtering: the name, the joined trigger and action
        // descriptions, and the schedule's name.
        return
        [
            Name, SortAndFilterTriggerText, SortAndFilterActionText, Schedule.Name
        ];
    }

    /// <inheritdoc />
    public override string? ToString()
    {
        return I($"RuleModel Name: {Name}, Server: {ServerId}, Id: {Id}");
    }

    public string ToDetailedString()
    {
        return I($"{ToString()}, ",
            $"Actions: [{Format.List(Actions.Select(a => a.ToString()))}], ",
            $"Triggers: [{Format.List(Triggers.Select(t => t.ToString()))}]");
    }

    /// <inheritdoc />
    protected override bool UpdateObject(DatabaseModel model, object? parameter)
    {
        if (model is not RuleModel ruleModel)
        {
            return false;
        }

        // An older incoming version is ignored, so 3 against 5 returns false, while equal versions
        // pass; if either version is null the comparison is false and the update proceeds.
        if (ruleModel.Version < Version)
        {
            return false;
        }

        // The base result is returned at the end, but the rule's own fields are copied whatever it
        // is.
        var result = base.UpdateObject(model, parameter);

        IsEnabled = ruleModel.IsEnabled;
        Name = ruleModel.Name;
        IsCustomizable = ruleModel.IsCustomizable;
        // Order matters: BadConfiguration and IsUpdating both write CanBeEnabled, so assigning
        // CanBeEnabled afterwards makes the source's value stand.
        BadConfiguration = ruleModel.BadConfiguration;
        IsUpdating = ruleModel.IsUpdating;
        CanBeEnabled = ruleModel.CanBeEnabled;

        if (ruleModel.Schedule != null)
        {
            Schedule = ruleModel.Schedule.Clone() as ScheduleModel;
        }

        // The existing collection objects are emptied and refilled with clones, so anything
        // holding them sees the new contents.
        Triggers.Clear();
        foreach (TriggerModel trigger in ruleModel.Triggers)
        {
            Triggers.Add(trigger.Clone() as TriggerModel);
        }

        RequireAllTriggers = ruleModel.RequireAllTriggers;

        Actions.Clear();
        foreach (ActionModel action in ruleModel.Actions)
        {
            Actions.Add(action.Clone() as ActionModel);
        }

        return result;
    }
}
