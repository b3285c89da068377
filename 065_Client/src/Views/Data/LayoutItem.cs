/*
 * Abstract base for one entry in a container's layout. It links a ViewFrame and remembers its id,
 * server and type, plus position index, forced quality and preset. Clone builds the subclass
 * through CreateInstanceForClone, copies the base fields, lets DeepCopy add subclass data, then
 * clones the attached frame. The three Find methods search depth-first through nested
 * ContainerViewFrames and share a list of visited items to stop on cycles. UpdateObject merges
 * another item's values, keeping the current ViewFrame instance when it is the same frame.
 * LayoutItemsCollection is the concurrent observable list that containers hold.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Configuration.Cameras.ViewSettings;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Services.Views.Layout;
using System.Collections;

namespace Client.Views.Data
{
    public abstract class LayoutItem : DatabaseModel, IDeepClonable<LayoutItem>, ICloneable
    {
        public abstract LayoutItem CreateInstanceForClone();
        public abstract void DeepCopy(LayoutItem clone);

        protected LayoutItem(ServerId serverId, ViewFrame viewFrame)
            : base(default, default, serverId)
        {
            ViewFrame = viewFrame;
        }

        protected LayoutItem(ViewFrame viewFrame)
        {
            ViewFrame = viewFrame;
        }

        protected LayoutItem(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
        }

        /// <summary>
        /// Set only while Clone runs and cleared in its finally block. A re-entrant Clone on the
        /// same item during that window returns the half-built clone instead of recursing without
        /// end.
        /// </summary>
        public LayoutItem CloneReference { get; private set; }

        /// <summary>
        /// Besides storing the flag, the setter calls OnUpdated on every assignment.
        /// </summary>
        public bool IsRemoved
        {
            get => Get<bool>();
            set
            {
                Set(value);
                OnUpdated();
            }
        }
        /// <summary>
        /// Each non-null frame refreshes ViewType, ViewFrameId and ViewServerId from it. Assigning
        /// null clears the frame but leaves those three fields as they were.
        /// </summary>
        public ViewFrame ViewFrame
        {
            get => Get<ViewFrame>();
            set
            {
                Set(value);
                if (value is null) return;
                ViewType = ViewTypeConverter.Convert(value);
                ViewFrameId = value.Id;
                ViewServerId = value.ServerId;
            }
        }

        public int LayoutIndex
        {
            get => Get<int>();
            set => Set(value);
        }

        public QualityLevel ForcedQuality
        {
            get => Get<QualityLevel>();
            set => Set(value);
        }

        public Preset Preset
        {
            get => Get<Preset>();
            set => Set(value);
        }

        /// <summary>
        /// Plain auto-properties without change notification, unlike the Get/Set-backed ones above.
        /// </summary>
        public ViewFrame Parent { get; set; }
        public int? ParentId { get; set; }
        public int? ViewFrameId { get; set; }
        public ServerId ViewServerId { get; set; }
        public ViewType ViewType { get; set; }

        /// <summary>
        /// True only for a cross-server link: ViewFrameId is set, both server ids are non-empty,
        /// and they differ. Example: an item on server A pointing at a frame on server B.
        /// </summary>
        public bool HasRemoteViewFrame => ViewFrameId.HasValue && ServerId != ServerId.Empty && ViewServerId != ServerId.Empty && ServerId != ViewServerId;


        /// <summary>
        /// Suits a Comparison&lt;LayoutItem&gt; sort. The result is negative when x has the lower
        /// LayoutIndex and zero when both are equal.
        /// </summary>
        public static int CompareLayoutIndex(LayoutItem x, LayoutItem y)
        {
            ArgumentNullException.ThrowIfNull(x);
            ArgumentNullException.ThrowIfNull(y);

            return x.LayoutIndex - y.LayoutIndex;
        }

        public object Clone()
        {
            if (CloneReference != null)
                return CloneReference;
            try
            {
                CloneReference = CreateInstanceForClone();
                CloneReference.ParentId = ParentId;
                CloneReference.ViewFrameId = ViewFrameId;
                CloneReference.ViewServerId = ViewServerId;
                CloneReference.ViewType = ViewType;
                CloneReference.LayoutIndex = LayoutIndex;
                CloneReference.ForcedQuality = ForcedQuality;
                DeepCopy(CloneReference);
                // Assigning the cloned frame runs the ViewFrame setter. When the frame is
                // non-null, this re-derives ViewType, ViewFrameId and ViewServerId from the clone,
                // replacing the values copied above.
                CloneReference.ViewFrame = (ViewFrame)ViewFrame?.Clone();
                return CloneReference;
            }
            finally
            {
                CloneReference = null;
            }
        }

        /// <summary>
        /// Matches on this item's own Id first, then descends into a container frame's children in
        /// collection order and returns the first hit. Items already in parsedItems are skipped.
        /// </summary>
        internal LayoutItem FindById(int id, IList<LayoutItem> parsedItems)
        {
            if (Id == id)
                return this;

            // The list is passed by ref, so a list created here on the first call is the same one
            // handed to every recursive call below.
            if (CheckParsedItems(ref parsedItems))
                return null;

            if (ViewFrame is ContainerViewFrame containerFrame)
                foreach (var item in containerFrame.LayoutItems)
                {
                    var retval = item.FindById(id, parsedItems);
                    if (retval != null)
                        return retval;
                }

            return null;
        }

        /// <summary>
        /// The item a call starts on may match whatever its Parent is. Only matches coming from
        /// children are filtered: with shouldHaveFolderAsParent, a child's match counts only if its
        /// Parent is a FolderViewFrame, otherwise later siblings are tried. Select is lazy, so
        /// searching stops at the first accepted result.
        /// </summary>
        internal LayoutItem FindByViewFrameId(int viewFrameId, IList<LayoutItem> parsedItems, bool shouldHaveFolderAsParent = false)
        {
            if (ViewFrameId == viewFrameId)
                return this;

            if (CheckParsedItems(ref parsedItems))
                return null;

            if (ViewFrame is ContainerViewFrame containerFrame)
            {
                var retval = containerFrame.LayoutItems.Select(child => child.FindByViewFrameId(viewFrameId, parsedItems, shouldHaveFolderAsParent))
                    .FirstOrDefault(retval => shouldHaveFolderAsParent ? retval != null && retval.Parent is FolderViewFrame : retval != null);
                if (retval != null)
                {
                    return retval;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches on the attached frame's ViewIndex, not on LayoutIndex. The visited check is
        /// inline and compares with == rather than Equals as CheckParsedItems does. A list created
        /// here is still shared with the recursive calls because it is passed down.
        /// </summary>
        internal LayoutItem FindByIndex(int index, IList<LayoutItem> parsedItems)
        {
            if (ViewFrame != null && ViewFrame.ViewIndex == index)
                return this;

            if (parsedItems == null)
                parsedItems = [];
            else
                foreach (var parsedItem in parsedItems)
                    if (parsedItem == this)
                        return null;

            parsedItems.Add(this);

            if (ViewFrame is ContainerViewFrame containerFrame)
                foreach (var item in containerFrame.LayoutItems)
                {
                    var retval = item.FindByIndex(index, parsedItems);
                    if (retval != null)
                        return retval;
                }

            return null;
        }

        /// <summary>
        /// A version conflict from the base merge is logged and returns false without touching any
        /// field here. Other exceptions propagate.
        /// </summary>
        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            var layoutItemModel = (LayoutItem)model;
            bool retval = false;

            try
            {
                retval = base.UpdateObject(model, parameter);
            }
            catch (DatabaseObjectVersionInvalidException ex)
            {
                Log.Error($"Version invalid. {ex}");
                return retval;
            }

            ParentId = layoutItemModel.ParentId;
            // The Parent reference is kept when IsSameViewFrame says it is the same frame. A null
            // Parent makes the condition true, so it is replaced.
            if (Parent?.IsSameViewFrame(layoutItemModel.Parent) != true)
                Parent = layoutItemModel.Parent;
            ViewFrameId = layoutItemModel.ViewFrameId;
            ViewServerId = layoutItemModel.ViewServerId;
            ViewType = layoutItemModel.ViewType;
            LayoutIndex = layoutItemModel.LayoutIndex;
            ForcedQuality = layoutItemModel.ForcedQuality;
            // The frame is replaced when either side is null or when id, server or runtime type
            // differ. Otherwise the existing instance is updated in place, so anything bound to it
            // keeps the same object.
            if (ViewFrame is null || layoutItemModel.ViewFrame is null || ViewFrame.Id != layoutItemModel.ViewFrame.Id || ViewFrame.ServerId != layoutItemModel.ViewFrame.ServerId || ViewFrame.GetType() != layoutItemModel.ViewFrame.GetType())
                ViewFrame = layoutItemModel.ViewFrame;
            else
                ViewFrame.Update(layoutItemModel.ViewFrame, parameter, true);

            return retval;
        }

        /// <summary>
        /// Returns true when this item was already visited, compared with Equals. Otherwise it
        /// records the item and returns false, creating the list when it is null.
        /// </summary>
        private bool CheckParsedItems(ref IList<LayoutItem> parsedItems)
        {
            if (parsedItems == null)
                parsedItems = [];
            else if (parsedItems.Any(item => item.Equals(this)))
                return true;


            parsedItems.Add(this);
            return false;
        }
    }

    /// <summary>
    /// Concurrent observable list type used for the layout items of container view frames.
    /// </summary>
    public class LayoutItemsCollection : Telvonex.UI.Mvvm.ConcurrentCollection.ConcurrentObservableCollection<LayoutItem>
    {
        public LayoutItemsCollection() : base() { }
    }
}
