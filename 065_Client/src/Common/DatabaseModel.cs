/*
 * Base for notifying models tied to a server record by a nullable Id and Version. Update merges
 * another instance into this one through the overridable UpdateObject and raises Updated only when
 * that reports a change. IsUpdated blocks nested or repeated updates until UpdateFinished clears
 * it.
 */
using System;
using System.Globalization;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;

namespace Client.Common;

public abstract class DatabaseModel : Notifier
{
    protected DatabaseModel()
    {
    }

    protected DatabaseModel(int? id, int? version, ServerId serverId)
    {
        Id = id;
        Version = version;
        ServerId = serverId;
    }

    public event EventHandler<EventArgs> Updated;

    public ServerId ServerId
    {
        get => Get<ServerId>();
        private set => Set(value);
    }
    
    public int? Id
    {
        get => Get<int?>();
        set => Set(value);
    }

    public int? Version
    {
        get => Get<int?>();
        set => Set(value);
    }

    protected bool IsUpdated { get; set; }

    public bool IsNewDatabaseModel() =>
        !Id.HasValue;

    public virtual void UpdateFinished()
    {
        this.IsUpdated = false;
    }

    public bool Update(DatabaseModel model, object parameter = null, bool triggerUpdateFinished = true)
    {
        // Updating from itself, or a re-entrant call while IsUpdated is set, returns false without
        // raising Updated.
        if (IsUpdated || ReferenceEquals(this, model))
        {
            return false;
        }

        try
        {
            IsUpdated = true;

            if (!UpdateObject(model, parameter))
            {
                return false;
            }

            OnUpdated();
            return true;
        }
        finally
        {
            // With triggerUpdateFinished false, IsUpdated stays set, so further Update calls
            // return false until the caller calls UpdateFinished. The finally also clears it when
            // UpdateObject throws.
            if (triggerUpdateFinished)
            {
                UpdateFinished();
            }
        }
    }

    protected virtual bool UpdateObject(DatabaseModel model, object parameter)
    {
        if (model.Id != Id)
        {
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Cannot update a DO with a different Id. New id:{0}, old id:{1}, new type:{2}, old type:{3}", model.Id, this.Id, model.GetType(), this.GetType()), nameof(model));
        }

        if (this.Version.HasValue && !model.Version.HasValue)
        {
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Cannot update a DO when DO to update has a version set while the other DO does not. {0}", nameof(model)));
        }

        // This is a lifted comparison, false when either version is null, so a null stored version
        // accepts any incoming one.
        if (model.Version < this.Version)
        {
            throw new DatabaseObjectVersionInvalidException(string.Format(CultureInfo.InvariantCulture, "Cannot update a DO when DO to update has a version that is lower than the DO. New:{0}, Old:{1}", model.Version, this.Version));
        }

        // For example, stored Version 3 and incoming 5 sets 5 and reports a change; equal
        // versions, including both null, report none.
        if (model.Version != Version)
        {
            Version = model.Version;
            return true;
        }

        return false;
    }

    protected void OnUpdated()
    {
        Updated?.Invoke(this, EventArgs.Empty);
    }
}
