/*
 * Represents one node in a tree of view frames shown on a view page. Each instance wraps a
 * LayoutItem, and when its ViewFrame is a ContainerViewFrame the constructor builds child view
 * models through the provider, passing itself as their parent. Selection is not stored per node:
 * IsSelected, HasSelection and SelectedViewFrameViewModel are all computed against the single
 * selected frame held by the shared page view model. Play state, audit logging, PTZ stop, zoom and
 * pan calls are pushed down to children. Hotspot requests, drops and replacements travel up
 * through the parent chain, ending at the root or at a service. Versions captured at construction
 * let HasModelChanged detect later edits of the layout.
 */
namespace Client.LiveView.Views.UI
{
  using System;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Windows;
  using System.Windows.Input;
  using WindowsClientApi.Streaming.MediaStreaming;

  using Telvonex.ClientCommunication.Prism;
  using Telvonex.Core.Contracts;
  using Telvonex.UI.Mvvm;

  using Client.LiveView.Views.MapItems;
  using Client.LiveView.Views.Data;
  using Client.Common.DragAndDrop;
  using Client.LiveView.Views.Private.UI;
  using Client.LiveView.Views.Private.UI.Sequence;
  using Client.LiveView.Settings;
  using Client.Views.Settings;

  /// <summary>
  /// Several members branch on the runtime type of this instance (sequence, grid, hotspot, camera),
  /// so which class is created changes how the shared properties answer.
  /// </summary>
  public class ViewFrameViewModel : ViewModelBase, IViewFrameViewModel
  {
    /// <summary>
    /// Null for the root of the tree; every upward walk (salvo, grid, hotspot, drops,
    /// AncestorLevel) stops where this is null.
    /// </summary>
    private readonly IViewFrameViewModel parentViewModel;
    /// <summary>
    /// Snapshots taken in the constructor and compared in HasModelChanged; they stay null when
    /// there was no layout item or view frame at construction.
    /// </summary>
    private readonly int? layoutItemVersion;
    private readonly int? viewFrameVersion;

    private readonly IViewFrameViewModelProvider viewFrameViewModelProvider;

    private IViewPageViewModel viewPageViewModel;

    /// <summary>
    /// Only this node's own flag; the HasViewModelChanged getter also ORs in every descendant.
    /// </summary>
    private bool hasViewModelChanged;

    public ViewFrameViewModel(LayoutItem layoutItem
      , IViewFrameViewModel parentViewModel
      , IViewPageViewModel viewPageViewModel
      , IViewFrameViewModelProvider viewFrameViewModelProvider
      , ILiveViewUserSettings liveViewUserSettings)
    {
      // layoutItem, parentViewModel and liveViewUserSettings are not checked, because a frame may
      // have no model and the root has no parent.
      Parameter.RequiresNotNull(viewPageViewModel, nameof(viewPageViewModel));
      Parameter.RequiresNotNull(viewFrameViewModelProvider, nameof(viewFrameViewModelProvider));

      // Copied once at construction and not kept in sync with the page afterwards.
      this.CanShowPlayback = viewPageViewModel.CanShowPlayback;
      this.parentViewModel = parentViewModel;
      this.viewFrameViewModelProvider = viewFrameViewModelProvider;
      this.LiveViewUserSettings = liveViewUserSettings;
      // Must exist before the ViewPageViewModel setter below iterates it and before InitChildren
      // adds to it.
      this.Children = new ObservableCollection<IViewFrameViewModel>();
      this.Visibility = Visibility.Visible;

      DropViewFrameViewModelCommand = new RelayCommand(DropViewFrameViewModel);
      DropViewCommand = new RelayCommand(DropViewData);

      // Set before the versions are read, because ViewFrame is derived from LayoutItem.
      this.LayoutItem = layoutItem;

      if (this.LayoutItem != null)
      {
        this.layoutItemVersion = layoutItem.Version;

        if (this.ViewFrame != null)
        {
          this.viewFrameVersion = ViewFrame.Version;
        }
      }

      // Assigned before InitChildren so that AddChild hands the page to each child it creates;
      // Children is still empty here, so the setter's loop does nothing yet.
      this.ViewPageViewModel = viewPageViewModel;
      InitChildren(layoutItem);
    }

    public IViewPageViewModel ViewPageViewModel
    {
      get { return viewPageViewModel; }
      set
      {
        this.viewPageViewModel = value;

        // Recursive through each child's setter, so the whole subtree ends up pointing at the same
        // page.
        foreach (var child in this.Children)
        {
          child.ViewPageViewModel = this.viewPageViewModel;
        }
      }
    }

    public ObservableCollection<IViewFrameViewModel> Children { get; private set; }

    public bool IsSelected
    {
      get
      {
        // When a hotspot frame is the page's selection, the frame it currently shows also counts
        // as selected.
        if (this.ViewPageViewModel.SelectedViewFrameViewModel == this)
        {
          return true;
        }

        var hotspotViewFrameViewModel = this.ViewPageViewModel.SelectedViewFrameViewModel as HotspotViewFrameViewModel;
        return hotspotViewFrameViewModel != null && hotspotViewFrameViewModel.CurrentViewFrameViewModel == this;
      }
      set
      {
        // Nothing is stored here; the value is turned into a change of the page's selected frame.
        OnIsSelectedChanged(value);
      }
    }

    public QualityLevel ForcedQualityLevel
    {
      get { return Get<QualityLevel>(); }
      set { Set(value); }
    }

    public bool CanShowPlayback
    {
      get { return Property(() => CanShowPlayback); }
      set { Property(() => CanShowPlayback, value); }
    }

    public Visibility Visibility
    {
      get { return Property(() => Visibility); }
      set { Property(() => Visibility, value); }
    }

    public virtual bool IsDewarpSupported { get; protected set; }

    public virtual bool CanBeSetToHotspot
    {
      get { return true; }
    }

    /// <summary>
    /// Unlike IsSelected, this ignores the hotspot case but is true when any descendant holds the
    /// selection.
    /// </summary>
    public bool HasSelection
    {
      get
      {
        if (ViewPageViewModel.SelectedViewFrameViewModel == this)
        {
          return true;
        }

        if (Children.Any(child => child.HasSelection))
        {
          return true;
        }

        return false;
      }
    }

    public bool HasChildren
    {
      get { return Children.Any(); }
    }

    public IViewFrameViewModel SelectedViewFrameViewModel
    {
      get
      {
        if (IsSelected)
        {
          return this;
        }

        // Select yields null for children without a selection, so the first non-null child result
        // is returned.
        return Children.Select(child => child.SelectedViewFrameViewModel).FirstOrDefault(selected => selected != null);
      }
    }

    public int SelectedViewFrameIndex
    {
      get { return Children.IndexOf(child => child.HasSelection); }
      set
      {
        // Each child gets a value, for example with three children and value 2: child 0 false,
        // child 1 false, child 2 true. A false only clears the page selection if that child is the
        // selected one, so the order of assignments cannot undo the new selection.
        foreach (var child in Children.AsEnumerable().Select((v, i) => new { Child = v, index = i }))
        {
          child.Child.IsSelected = value == child.index;
        }

        // With -1 no child is set to true, and a selection held deeper (for example by a
        // grandchild) would not be cleared by the false assignments, so the page selection is
        // cleared here.
        if (value == -1)
        {
          this.ViewPageViewModel.SelectedViewFrameViewModel = null;
        }
      }
    }

    public LayoutItem LayoutItem
    {
      get { return Property(() => LayoutItem); }
      private set
      {
        Property(() => LayoutItem, value);
        // Raised for all properties because many getters (ViewFrame, HasModel, HasModelChanged and
        // others) derive from LayoutItem.
        NotifyAllPropertiesChanged();
      }
    }

    public ViewFrame ViewFrame
    {
      get
      {
        if (this.LayoutItem == null)
        {
          return null;
        }

        return this.LayoutItem.ViewFrame;
      }
    }

    public bool HasModel
    {
      get { return LayoutItem != null; }
    }

    /// <summary>
    /// True when the layout item was removed, when its version or its view frame's version moved
    /// since construction, or when any descendant changed. A node with no layout item reports false
    /// without asking its children.
    /// </summary>
    public bool HasModelChanged
    {
      get
      {
        if (this.LayoutItem == null)
        {
          return false;
        }

        if (this.LayoutItem.IsRemoved)
        {
          return true;
        }

        if (this.layoutItemVersion != this.LayoutItem.Version)
        {
          return true;
        }

        // A view frame absent at construction leaves viewFrameVersion null, so a view frame that
        // appears later with a version counts as a change.
        if (this.ViewFrame != null && this.viewFrameVersion != this.ViewFrame.Version)
        {
          return true;
        }

        foreach (IViewFrameViewModel child in Children)
        {
          if (child.HasModelChanged)
          {
            return true;
          }
        }

        return false;
      }
    }

    public bool HasViewModelChanged
    {
      get
      {
        if (this.hasViewModelChanged)
        {
          return true;
        }

        return Children.Any(child => child.HasViewModelChanged);
      }
      set { this.hasViewModelChanged = value; }
    }

    public bool HasParentViewModel
    {
      get { return parentViewModel != null; }
    }

    /// <summary>
    /// True if this node or any ancestor is a sequence frame.
    /// </summary>
    public bool IsInSalvo
    {
      get
      {
        return this is SequenceViewFrameViewModel || (HasParentViewModel && parentViewModel.IsInSalvo);
      }
    }

    public bool IsInGrid
    {
      get
      {
        // A grid counts only when it has more than one child; a grid with a single child is a grid
        // context only if an ancestor is.
        return (this is GridViewFrameViewModel && Children.Count > 1) || (HasParentViewModel && parentViewModel.IsInGrid);
      }
    }

    public bool IsInHotspot
    {
      get
      {
        return this is HotspotViewFrameViewModel || (HasParentViewModel && parentViewModel.IsInHotspot);
      }
    }

    /// <summary>
    /// The nearest sequence frame on the path from this node to the root owns the value, stored per
    /// sequence Id in the user settings; without a sequence on the path the bar is Visible.
    /// </summary>
    public Visibility SalvoBarVisibility
    {
      get
      {
        if (this is SequenceViewFrameViewModel)
        {
          return GetVisibilityForSalvoBar();
        }

        if (this.HasParentViewModel)
        {
          return this.parentViewModel.SalvoBarVisibility;
        }

        return Visibility.Visible;
      }
      set
      {
        if (this is SequenceViewFrameViewModel)
        {
          SetVisibilityForSalvoBar(value);
          this.NotifyAllPropertiesChanged();
        }

        // Forwarding continues even after a sequence node has stored the value, so every sequence
        // frame on the path to the root stores the same setting.
        if (this.HasParentViewModel)
        {
          this.parentViewModel.SalvoBarVisibility = value;
        }
      }
    }

    /// <summary>
    /// Number of parent hops to the root: 0 for the root, 1 for its direct children, and so on.
    /// </summary>
    public int AncestorLevel
    {
      get
      {
        int ancestorLevel = 0;

        // This local shadows the parentViewModel field and starts at this node.
        IViewFrameViewModel parentViewModel = this;
        while (parentViewModel.HasParentViewModel)
        {
          parentViewModel = parentViewModel.ParentViewModel;
          ancestorLevel++;
        }

        return ancestorLevel;
      }
    }

    public IViewFrameViewModel ParentViewModel
    {
      get { return parentViewModel; }
    }

    public ICommand DropViewFrameViewModelCommand { get; private set; }
    public ICommand DropViewCommand { get; private set; }

    public virtual ViewFramePlayState PlayState
    {
      get { return Property(() => PlayState); }
      set
      {
        Property(() => PlayState, value);
        // Select is lazy; the assignments to the children run only when the result is enumerated.
        this.Children.Select(child => child.PlayState = value).Evaluate();
      }
    }

    public virtual bool DoAuditLog
    {
      get { return Property(() => DoAuditLog); }
      set
      {
        Property(() => DoAuditLog, value);
        // Same lazy Select pattern as PlayState: the children receive the value only when the
        // result is enumerated.
        this.Children.Select(child => child.DoAuditLog = value).Evaluate();
      }
    }

    public override void OnUnloaded()
    {
      base.OnUnloaded();

      ViewServiceBehaviors.SetIsConnectedToViewModel(this.View.Element, false);
    }

    /// <summary>
    /// Two frames without a layout item, or two layout items without a view frame, count as the
    /// same. Otherwise IsSameViewFrame decides first, then the frames match only with equal
    /// ServerId and equal non-null Id; for example two frames with null Ids are the same only if
    /// IsSameViewFrame says so.
    /// </summary>
    public bool IsSameAs(IViewFrameViewModel other)
    {
      if (other == null) { return false; }
      if (LayoutItem == null && other.LayoutItem == null) { return true; }
      if (LayoutItem == null || other.LayoutItem == null) { return false; }

      ViewFrame thisViewFrame = ViewFrame;
      ViewFrame otherViewFrame = other.ViewFrame;
      if (thisViewFrame == null && otherViewFrame == null) { return true; }
      if (thisViewFrame == null || otherViewFrame == null) { return false; }

      if (thisViewFrame.IsSameViewFrame(otherViewFrame)) { return true; }

      if (thisViewFrame.ServerId != otherViewFrame.ServerId) { return false; }
      if (thisViewFrame.Id == null || otherViewFrame.Id == null) { return false; }
      if (thisViewFrame.Id != otherViewFrame.Id) { return false; }

      return true;
    }

    public void AddChild(LayoutItem child)
    {
      // Uses the same rule as InitChildren, so children under a map frame or without access are
      // never created.
      if (!ShouldPopulateChildrenCollection) { return; }

      var viewFrameViewModel = this.viewFrameViewModelProvider.Create(child, this, this.ViewPageViewModel);
      this.Children.Add(viewFrameViewModel);
    }

    /// <summary>
    /// Pre-order, depth-first search: this node first, then each child's subtree in order,
    /// returning the first match or null.
    /// </summary>
    public TViewFrameViewModel FirstOrDefaultType<TViewFrameViewModel>()
      where TViewFrameViewModel : ViewFrameViewModel
    {
      if (this is TViewFrameViewModel)
      {
        return (TViewFrameViewModel)(object)this;
      }

      // Returns the first matching descendant found inside the children.
      var result = this.Children.Select(child => child.FirstOrDefaultType<TViewFrameViewModel>()).FirstOrDefault(match => match != null);

      return (TViewFrameViewModel)(object)result;
    }

    public void SelectNextChild()
    {
      var childIndex = this.SelectedViewFrameIndex;
      // Wraps around: with three children and index 2, (2 + 1) % 3 gives 0; a value of -1 gives 0,
      // the first child.
      var nextChildIndex = (childIndex + 1) % this.Children.Count;

      this.SelectedViewFrameIndex = nextChildIndex;
    }

    public void SelectPreviousChild()
    {
      // Clamps -1 to 0, so with no selection and three children (0 - 1 + 3) % 3 gives 2, the last
      // child.
      var childIndex = Math.Max(0, this.SelectedViewFrameIndex);
      var nextChildIndex = (childIndex - 1 + this.Children.Count) % this.Children.Count;

      this.SelectedViewFrameIndex = nextChildIndex;
    }

    public bool HasSameViewFrame(ViewFrame viewFrame)
    {
      if (this.ViewFrame == null)
      {
        return false;
      }

      return this.ViewFrame.IsSameViewFrame(viewFrame);
    }

    public void ReplaceWith(LayoutItem newLayoutItem)
    {
      // Replacement is done by the parent; on the root, which has no parent, nothing happens.
      this.ParentViewModel?.ReplaceChildWith(this, newLayoutItem);
    }

    public void ReplaceWith(IViewFrameViewModel viewFrameViewModel)
    {
      // Only the other view model's LayoutItem is used; the parent builds a fresh view model from
      // it rather than reusing the instance passed in.
      this.ParentViewModel?.ReplaceChildWith(this, viewFrameViewModel.LayoutItem);
    }

    /// <summary>
    /// A root frame asks the hotspot service directly; any other frame lets the parent chain find a
    /// hotspot.
    /// </summary>
    public void SetToHotspot()
    {
      if (this.parentViewModel != null)
      {
        this.parentViewModel.SetHotspot(this);
      }
      else
      {
        ServiceLocator.Get<IHotspotService>().RequestSetHotspot(this);
      }
    }

    public IViewFrameViewModel NextChild(IViewFrameViewModel child)
    {
      var index = this.Children.IndexOf(child);
      if (index == -1)
      {
        // Thrown when the child is not in this node's Children; otherwise the result wraps from
        // the last child to the first.
        throw new System.InvalidOperationException("Specified item was not an element in Children collection");
      }

      var newIndex = index + 1;
      if (newIndex == this.Children.Count)
      {
        newIndex = 0;
      }

      return this.Children[newIndex];
    }

    public IViewFrameViewModel PreviousChild(IViewFrameViewModel child)
    {
      var index = this.Children.IndexOf(child);
      if (index == -1)
      {
        throw new System.InvalidOperationException("Specified item was not an element in Children collection");
      }

      var newIndex = index - 1;
      if (newIndex == -1)
      {
        // Moving back from the first child wraps to the last one.
        newIndex = this.Children.Count - 1;
      }

      return this.Children[newIndex];
    }

    public virtual void AuditLogStart()
    {
      foreach (IViewFrameViewModel child in this.Children)
      {
        child.AuditLogStart();
      }
    }

    public virtual void AuditLogStop()
    {
      foreach (IViewFrameViewModel child in this.Children)
      {
        child.AuditLogStop();
      }
    }

    /// <summary>
    /// Aux map items and hotspot frames return true without any action. Otherwise the first hotspot
    /// child of this node takes the frame; with none, the request climbs to the parent, and at the
    /// root it goes to the hotspot service, whose result is returned.
    /// </summary>
    public virtual bool SetHotspot(IViewFrameViewModel viewFrameViewModel)
    {
      if (viewFrameViewModel is AuxDeviceMapItemViewModel)
      {
        return true;
      }

      if (viewFrameViewModel is HotspotViewFrameViewModel)
      {
        return true;
      }

      var firstChild = (HotspotViewFrameViewModel)Children.FirstOrDefault(viewModel => viewModel is HotspotViewFrameViewModel);
      if (firstChild == null)
      {
        if (HasParentViewModel)
        {
          return parentViewModel.SetHotspot(viewFrameViewModel);
        }

        return ServiceLocator.Get<IHotspotService>().RequestSetHotspot(viewFrameViewModel);
      }

      return firstChild.SetHotspot(viewFrameViewModel);
    }

    public virtual void Navigate()
    {
      this.ViewPageViewModel.Navigate(this);
    }

    public virtual bool CanTakeSnapshot()
    {
      return false;
    }

    public virtual bool TakeSnapshot(bool openFolder)
    {
      return false;
    }

    public virtual void StopPtzMovement(IViewFrameViewModel viewFrameViewModel)
    {
      foreach (var child in this.Children)
      {
        child.StopPtzMovement(viewFrameViewModel);
      }
    }

    /// <summary>
    /// Follows the first-child chain down to a leaf and selects that leaf.
    /// </summary>
    public virtual void SetInitialSelection()
    {
      if (this.HasChildren)
      {
        var child = this.Children.First();
        child.SetInitialSelection();
      }
      else
      {
        this.IsSelected = true;
      }
    }

    public virtual bool ZoomIn()
    {
      bool actionWasPossible = false;

      foreach (var child in this.Children)
      {
        // The child call comes first so that every child runs even after one has already
        // succeeded; the reversed operand order would short-circuit. The result is true if any
        // child handled the action, and false for a node with no children.
        actionWasPossible = child.ZoomIn() || actionWasPossible;
      }

      return actionWasPossible;
    }

    public virtual bool ZoomOut()
    {
      bool actionWasPossible = false;

      foreach (var child in this.Children)
      {
        // Same ordering as ZoomIn: every child is called, and the result is true if any succeeded.
        actionWasPossible = child.ZoomOut() || actionWasPossible;
      }

      return actionWasPossible;
    }

    public virtual bool RestoreZoom()
    {
      bool actionWasPossible = false;

      foreach (var child in this.Children)
      {
        actionWasPossible = child.RestoreZoom() || actionWasPossible;
      }

      return actionWasPossible;
    }

    public virtual bool PanLeft()
    {
      bool actionWasPossible = false;

      foreach (var child in this.Children)
      {
        actionWasPossible = child.PanLeft() || actionWasPossible;
      }

      return actionWasPossible;
    }

    public virtual bool PanRight()
    {
      bool actionWasPossible = false;

      foreach (var child in this.Children)
      {
        actionWasPossible = child.PanRight() || actionWasPossible;
      }

      return actionWasPossible;
    }

    public virtual bool TiltUp()
    {
      bool actionWasPossible = false;

      foreach (var child in this.Children)
      {
        actionWasPossible = child.TiltUp() || actionWasPossible;
      }

      return actionWasPossible;
    }

    public virtual bool TiltDown()
    {
      bool actionWasPossible = false;

      foreach (var child in this.Children)
      {
        actionWasPossible = child.TiltDown() || actionWasPossible;
      }

      return actionWasPossible;
    }

    public virtual void ReplaceChildWith(IViewFrameViewModel child, LayoutItem newLayoutItem)
    {
      // The new view model is built with this node as parent and inserted at the old index, so the
      // order of the children is kept.
      IViewFrameViewModel viewFrameViewModel = this.viewFrameViewModelProvider.Create(newLayoutItem, this, this.ViewPageViewModel);
      int index = this.Children.IndexOf(child);

      this.Children.RemoveAt(index);
      this.Children.Insert(index, viewFrameViewModel);
    }

    /// <summary>
    /// A null Id never matches; a camera frame compares its own camera Id, and any other frame
    /// searches its subtree.
    /// </summary>
    public bool HasCamera(int? id)
    {
      if (id == null)
      {
        return false;
      }

      var cameraViewFrameViewModel = this as CameraViewFrameViewModel;
      if (cameraViewFrameViewModel != null)
      {
        return cameraViewFrameViewModel.Camera.Id == id;
      }

      return this.Children.Any(child => child.HasCamera(id));
    }

    /// <summary>
    /// A drop is forwarded up to the root, which turns the dragged view model into its layout item
    /// and handles it there.
    /// </summary>
    public virtual void ViewDropped(IViewFrameViewModel dragSource, IViewFrameViewModel dropTarget, bool isCopyAction)
    {
      if (this.HasParentViewModel)
      {
        this.ParentViewModel?.ViewDropped(dragSource, dropTarget, isCopyAction);
        return;
      }

      this.ViewDropped(dragSource.LayoutItem, dropTarget, isCopyAction);
    }

    public virtual void ViewDropped(LayoutItem dragSource, IViewFrameViewModel dropTarget, bool isCopyAction)
    {
      if (this.HasParentViewModel)
      {
        // Each hop passes itself as the drop target, so the root receives its direct child on the
        // path as dropTarget.
        this.ParentViewModel?.ViewDropped(dragSource, this, isCopyAction);
        return;
      }
      
      // The root creates a view model for the dragged item with itself as parent. It then
      // navigates application-wide through the navigation service when the page container can show
      // playback, and otherwise lets the page navigate to the new view model.
      var viewFrameViewModel = this.viewFrameViewModelProvider.Create(dragSource, this, this.viewPageViewModel);

      if (this.ViewPageViewModel.ViewPageContainer.CanShowPlayback)
      {
        var viewNavigationService = ServiceLocator.Get<Client.Application.ViewNavigation.IViewNavigationService>();
        viewNavigationService.Navigate(viewFrameViewModel.LayoutItem, null);
      }
      else
      {
        this.ViewPageViewModel.Navigate(viewFrameViewModel);
      }      
    }

    /// <summary>
    /// A false value clears the page selection only when this frame is still the selected one, so
    /// deselecting one frame cannot wipe out another frame's selection.
    /// </summary>
    protected virtual void OnIsSelectedChanged(bool value)
    {
      if (value)
      {
        this.ViewPageViewModel.SelectedViewFrameViewModel = this;
      }
      else if (this.ViewPageViewModel.SelectedViewFrameViewModel == this)
      {
        this.ViewPageViewModel.SelectedViewFrameViewModel = null;
      }

      // These three properties all derive from the page's selection, which has just changed.
      OnPropertiesChanged(() => IsSelected);
      OnPropertiesChanged(() => SelectedViewFrameIndex);
      OnPropertiesChanged(() => SelectedViewFrameViewModel);
    }

    private void DropViewFrameViewModel(object parameter)
    {
      var dropParameters = (DropCommandParameters)parameter;

      var dropSource = (IViewFrameViewModel)dropParameters.DropSource;

      // Marked handled before the self check, so a drop onto itself is still consumed; the Ctrl
      // key state is passed on as the copy flag.
      dropParameters.IsHandled = true;
      if (dropSource == this)
      {
        return;
      }

      ViewDropped(dropSource, this, dropParameters.IsCtrlKeyPressed);
    }

    /// <summary>
    /// Handles drops of external view data rather than another frame; its layout item takes the
    /// same path to the root.
    /// </summary>
    private void DropViewData(object parameter)
    {
      var dropParameters = (DropCommandParameters)parameter;

      var dropSource = (IViewDropData)dropParameters.DropSource;

      dropParameters.IsHandled = true;

      ViewDropped(dropSource.LayoutItem, this, dropParameters.IsCtrlKeyPressed);
    }

    /// <summary>
    /// Only container frames create children, and only when ShouldPopulateChildrenCollection allows
    /// it.
    /// </summary>
    private void InitChildren(LayoutItem layoutItem)
    {
      if (layoutItem == null) { return; }
      if (!ShouldPopulateChildrenCollection) { return; }

      var containerViewFrame = this.ViewFrame as ContainerViewFrame;
      if (containerViewFrame == null) { return; }

      foreach (var childLayoutItem in containerViewFrame.LayoutItems)
      {
        AddChild(childLayoutItem);
      }
    }

    public virtual bool ShouldPopulateChildrenCollection
    { 
      get
      {
        // False when the parent shows a map frame, or when HasAccess is not true. A missing view
        // frame gives null here, which is not true, so such a node also gets no children.
        if ((this.HasParentViewModel && this.parentViewModel.ViewFrame is MapViewFrame) || this.ViewFrame?.HasAccess != true)
        {
          return false;
        }

        return true; 
      } 
    }

    /// <summary>
    /// Looks the sequence Id up in the user settings: a stored false gives Collapsed and a stored
    /// true gives Visible. A missing entry, a null Id or a non-sequence frame gives Visible.
    /// </summary>
    private Visibility GetVisibilityForSalvoBar()
    {
      var sequenceViewFrame = this.ViewFrame as SequenceViewFrame;

      if (sequenceViewFrame != null)
      {
        if (sequenceViewFrame.Id != null)
        {
          var value = false;
          var isValuePresent = this.LiveViewUserSettings.SalvoBarParameters.TryGetValue(sequenceViewFrame.Id.Value, out value);

          if (isValuePresent == true)
          {
            if (!value)
            {
              return Visibility.Collapsed;
            }
            else
            {
              return Visibility.Visible;
            }
          }
        }        
      }

      return Visibility.Visible;
    }

    private void SetVisibilityForSalvoBar(Visibility value)
    {
      var sequenceViewFrame = this.ViewFrame as SequenceViewFrame;

      if (sequenceViewFrame != null)
      {
        if (sequenceViewFrame.Id != null)
        {
          // Only Visible stores true, so a Hidden value is stored as false and is read back later
          // as Collapsed.
          this.LiveViewUserSettings.SalvoBarParameters[sequenceViewFrame.Id.Value] = value == Visibility.Visible;          
        }
      }
    }

    /// <summary>
    /// Exposes the provider so derived classes can create child view models the same way.
    /// </summary>
    protected IViewFrameViewModelProvider ViewFrameViewModelProvider
    {
      get{ return this.viewFrameViewModelProvider; }
    }

    protected ILiveViewUserSettings LiveViewUserSettings { get; private set; }
  }
}
