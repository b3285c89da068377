/*
 * The base model of every frame that can appear in a view, holding the name, tooltip, access flags
 * and index in the shared property store. Subclasses supply the icon key, the telemetry name and
 * the two clone steps. Clone copies the common fields and then calls DeepCopy for the rest. Icon
 * refresh and frame collection pass a list of frames already seen, so a frame reached twice is
 * handled once. UpdateObject copies the common fields from a stored model.
 */
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using Client.Common;

namespace Client.Views.Data;

public abstract class ViewFrame : DatabaseModel, IDeepClonable<ViewFrame>, ICloneable
{
    /// <summary>
    /// Edit access starts granted in both constructors; the other access flags start false.
    /// </summary>
    protected ViewFrame()
    {
        HasEditAccess = true;
    }

    protected ViewFrame(int? id, int? version, ServerId serverId) : base(id, version, serverId)
    {
        HasEditAccess = true;
    }

    public ViewFrame CloneReference { get; private set; }

    public bool HasAccess
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool HasEditAccess
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool HasMoveAccess
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool HasRemoveAccess
    {
        get => Get<bool>();
        set => Set(value);
    }

    public virtual string Name
    {
        get => Get<string>();
        set
        {
            Set(value);
            // Tooltip falls back to Name, so a change of Name also raises a change for Tooltip.
            OnPropertyChanged("Tooltip");
        }
    }

    /// <summary>
    /// An empty or whitespace tooltip reads as Name: with Name "Lobby" and no tooltip set, Tooltip
    /// returns "Lobby".
    /// </summary>
    public virtual string Tooltip
    {
        get
        {
            var value = Get<string>();
            if (!string.IsNullOrWhiteSpace(value))
                return value;
            return Name;
        }
        set => Set(value);
    }

    public int ViewIndex
    {
        get => Get<int>();
        set => Set(value);
    }

    public override string ToString() => Name;

    public virtual bool CheckForCircularReferences(ViewFrame toFind)
    {
        return IsSameViewFrame(toFind);
    }

    /// <summary>
    /// Frames match when they are the same instance, or when this frame has an id, both have
    /// exactly the same type, and id, version and server agree. A null argument gives false.
    /// </summary>
    public virtual bool IsSameViewFrame(ViewFrame viewFrame)
    {
        if (this == viewFrame)
            return true;
        if (!Id.HasValue || viewFrame == null || GetType() != viewFrame.GetType())
            return false;
        return Id == viewFrame.Id && Version == viewFrame.Version && ServerId == viewFrame.ServerId;
    }

    public abstract string IconTemplateKey { get; }
    public abstract string TelemetryName { get; }

    public virtual bool IsContainingCameras { get; } = false;

    /// <summary>
    /// The visited list keeps a frame from being refreshed twice in one pass.
    /// </summary>
    public virtual void RefreshIcon(IList<ViewFrame> visitedViewFrames)
    {
        if (visitedViewFrames.Contains(this))
            return;
        visitedViewFrames.Add(this);
        OnPropertyChanged(nameof(IconTemplateKey));
    }

    /// <summary>
    /// Returns the frames collected by FillWithAllViewFrames, each listed once; the base version
    /// ignores filter and lists only this frame.
    /// </summary>
    public IReadOnlyList<ViewFrame> GetAllViewFrames(Func<LayoutItem, bool> filter = null)
    {
        var list = new List<ViewFrame>();
        FillWithAllViewFrames(list, filter);
        return list;
    }

    public bool IsRegistered { get; private set; }

    public virtual void Register()
    {
        IsRegistered = true;
    }

    public virtual void UnRegister()
    {
        IsRegistered = false;
    }

    /// <summary>
    /// Links the frame to the other frames of its list (ViewFrameList.Connect); a frame that refers
    /// to no other frame has nothing to connect.
    /// </summary>
    internal virtual void Connect(ViewFrameList viewFrameList)
    {
    }
        
    public object Clone()
    {
        // A call made while this frame is being cloned, such as from the DeepCopy of a frame that
        // refers back to it, returns the clone under construction instead of starting another.
        if (CloneReference != null)
            return CloneReference;
        try
        {
            CloneReference = CreateInstanceForClone();
            CloneReference.Name = Name;
            // For frames that use the base getter, Tooltip is read with its Name fallback, so a
            // frame with no tooltip of its own gives the clone Name as an explicit tooltip.
            CloneReference.Tooltip = Tooltip;
            CloneReference.HasAccess = HasAccess;
            CloneReference.HasEditAccess = HasEditAccess;
            CloneReference.HasMoveAccess = HasMoveAccess;
            CloneReference.HasRemoveAccess = HasRemoveAccess;
            DeepCopy(CloneReference);
            return CloneReference;
        }
        finally
        {
            // Clearing the reference afterwards, even when copying throws, makes the next Clone
            // build a fresh instance.
            CloneReference = null;
        }
    }

    public abstract ViewFrame CreateInstanceForClone();
    public abstract void DeepCopy(ViewFrame clone);

    protected internal virtual void FillWithAllViewFrames(IList<ViewFrame> viewFrames, Func<LayoutItem, bool> filter = null)
    {
        if (viewFrames.Contains(this))
            return;
        viewFrames.Add(this);
    }

    protected override bool UpdateObject(DatabaseModel model, object parameter = null)
    {
        // Any model that isn't a ViewFrame makes the cast throw; the flag from the base update is
        // returned unchanged.
        var viewFrame = (ViewFrame)model;
        var result = base.UpdateObject(viewFrame, parameter);
        Name = viewFrame.Name;
        Tooltip = viewFrame.Tooltip;
        HasAccess = viewFrame.HasAccess;
        HasEditAccess = viewFrame.HasEditAccess;
        HasMoveAccess = viewFrame.HasMoveAccess;
        HasRemoveAccess = viewFrame.HasRemoveAccess;
        return result;
    }
}
