/*
 * A view frame that holds an ordered collection of layout items, each of which refers to a child
 * view frame by id. Connect resolves those ids against a ViewFrameList and sets each item's parent
 * links. UpdateObject merges a remote copy's items into the local collection by id. Recursive
 * collectors walk nested containers into one shared list, and the Accessible properties keep only
 * items whose frame has HasAccess. Navigation helpers wrap around at both ends of the collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common;

namespace Client.LiveView.Views.Data
{
	public abstract class ContainerViewFrame : ViewFrame
	{
		protected ContainerViewFrame()
		{
			Init();
		}
		protected ContainerViewFrame(int? id, int? version, ServerId serverId)
			: base(id, version, serverId)
		{
			Init();
		}

		public LayoutItem FirstLayoutItem { get { return LayoutItems.FirstOrDefault(); } }
		public LayoutItem LastLayoutItem { get { return LayoutItems.LastOrDefault(); } }

		public LayoutItemsCollection LayoutItems
		{
			get { return Get<LayoutItemsCollection>("LayoutItems"); }
			private set { Set(value, "LayoutItems"); }
		}

		public LayoutItemsCollection AccessibleNonCameraAndGroupViewFrameLayoutItems
		{
			get
			{
				IList<LayoutItem> allLayoutItems = new List<LayoutItem>();
				// The list is an accumulator: each recursive call appends to the same instance and
				// returns it.
				allLayoutItems = GetAllNonCameraAndGroupLayoutItems(allLayoutItems);

				// Items whose ViewFrame is null are collected by the walk below, so the null check
				// drops them here.
				var accessibleLayoutItems = allLayoutItems.Where(v => v.ViewFrame?.HasAccess ?? false).ToList();

				var res = new LayoutItemsCollection();
				res.AddRange(accessibleLayoutItems.ToList());
				return res;
			}
		}

		public LayoutItemsCollection AccessibleGridCameraViewFrameLayoutItems
		{
			get
			{
				IList<LayoutItem> allLayoutItems = new List<LayoutItem>();
				allLayoutItems = GetAllGridCameraLayoutItems(allLayoutItems);

				var accessibleLayoutItems = allLayoutItems.Where(v => v.ViewFrame.HasAccess).ToList();

				var res = new LayoutItemsCollection();
				res.AddRange(accessibleLayoutItems.ToList());
				return res;
			}
		}

		public LayoutItemsCollection AccessibleCameraViewFrameLayoutItems
		{
			get
			{
				IList<LayoutItem> allLayoutItems = new List<LayoutItem>();
				allLayoutItems = GetAllCameraLayoutItems(allLayoutItems);
				var accessibleLayoutItems = allLayoutItems.Where(v => v.ViewFrame.HasAccess).ToList();

				var res = new LayoutItemsCollection();
				res.AddRange(accessibleLayoutItems.ToList());
				return res;
			}
		}

		/// <summary>
		/// Camera items are skipped, and GroupViewFrame items are not added themselves but
		/// descended into. Every other item is added, including one whose ViewFrame is null.
		/// </summary>
		public IList<LayoutItem> GetAllNonCameraAndGroupLayoutItems(IList<LayoutItem> list)
		{
			foreach (var item in LayoutItems)
			{
				var viewFrame = item.ViewFrame;
				if (viewFrame is CameraViewFrame)
					continue;

				var groupViewFrame = viewFrame as GroupViewFrame;
				if (groupViewFrame != null)
				{
					list = ((ContainerViewFrame)item.ViewFrame).GetAllNonCameraAndGroupLayoutItems(list);
				}
				else
				{
					list.Add(item);
				}
			}

			return list;
		}

		/// <summary>
		/// Camera items are added at any depth, but only GridViewFrame children are descended into.
		/// Items with a null ViewFrame match neither test and are skipped.
		/// </summary>
		public IList<LayoutItem> GetAllGridCameraLayoutItems(IList<LayoutItem> list)
		{
			foreach (var item in LayoutItems)
			{
				var viewFrame = item.ViewFrame;
				if (viewFrame is CameraViewFrame)
				{
					list.Add(item);
				}
				if (viewFrame is GridViewFrame)
				{
					list = ((ContainerViewFrame)item.ViewFrame).GetAllGridCameraLayoutItems(list);
				}
			}

			return list;
		}

		/// <summary>
		/// Prefers the following item and falls back to the preceding one when the given item is
		/// last. With three items, index 0 gives index 1 and index 2 gives index 1. The result is
		/// null if the item is absent or is the only one.
		/// </summary>
		public override LayoutItem ClosestSibling(LayoutItem layoutItem)
		{
			var index = LayoutItems.IndexOf(layoutItem);
			if (index == -1)
				return null;

			if (LayoutItems.Count == 1)
				return null;

			if (index == LayoutItems.Count - 1)
				return LayoutItems[index - 1];

			return LayoutItems[index + 1];
		}

		/// <summary>
		/// Wraps to the first item past the end. An item not in the collection has IndexOf -1, so
		/// retIndex is 0 and the first item is returned. An empty collection yields null.
		/// </summary>
		public LayoutItem NextLayoutItem(LayoutItem currentLayoutItem)
		{
			var currIndex = LayoutItems.IndexOf(currentLayoutItem);
			var retIndex = currIndex + 1;
			if (retIndex < LayoutItems.Count)
				return LayoutItems.ElementAt(retIndex);

			return FirstLayoutItem;
		}

		/// <summary>
		/// Index 0 wraps to the last item. An unknown item gives -1 - 1 = -2, which also returns
		/// the last item.
		/// </summary>
		public LayoutItem PreviousLayoutItem(LayoutItem currentLayoutItem)
		{
			var currIndex = LayoutItems.IndexOf(currentLayoutItem);
			var retIndex = currIndex - 1;
			if (retIndex < 0)
				return LastLayoutItem;

			return LayoutItems.ElementAt(retIndex);
		}

		public override void UpdateFinished()
		{
			// Children are only finished when this frame itself was updated.
			if (!IsUpdated)
				return;
			base.UpdateFinished();

			foreach (var layoutItem in LayoutItems)
			{
				layoutItem.UpdateFinished();
			}
		}

		/// <summary>
		/// Items whose ViewFrameId is missing or not in the list have both ViewFrame and
		/// ViewFrameId cleared. Folder children are connected recursively so their own items
		/// resolve too.
		/// </summary>
		internal override void Connect(ViewFrameList viewFrameList)
		{
			foreach (var layoutItem in LayoutItems)
			{
				layoutItem.Parent = this;
				layoutItem.ParentId = Id;

				if (layoutItem.ViewFrameId.HasValue && viewFrameList.ContainsKey(layoutItem.ViewFrameId.Value))
				{
					layoutItem.ViewFrame = viewFrameList[layoutItem.ViewFrameId.Value];
					if (layoutItem.ViewFrame == null)
					{
						Log.Error("layoutItem.ViewFrame is null");
					}

					var folderViewFrame = layoutItem.ViewFrame as FolderViewFrame;
					if (folderViewFrame != null)
					{
						folderViewFrame.Connect(viewFrameList);
					}
				}
				else
				{
					// If the LayoutItem doesn't have a valid ViewFrame
					layoutItem.ViewFrame = null;
					layoutItem.ViewFrameId = null;
				}
			}
		}

		internal string GetUniqueViewFrameName(string proposedName)
		{
			// Items without a resolved frame contribute no name.
			var allNames = LayoutItems.Where(item => item.ViewFrame != null).Select(item => item.ViewFrame.Name);
			return allNames.GetUniqueNameWithoutParenthesis(proposedName);
		}

		protected override bool UpdateObject(DatabaseModel model)
		{
			var otherContainerViewFrame = (ContainerViewFrame)model;
			var updated = base.UpdateObject(model);
			// Both updates run before the test, so the item merge happens even when the base
			// update reports a change.
			var updatedLayoutItems = UpdateLayoutItems(otherContainerViewFrame.LayoutItems);

			if (updated || updatedLayoutItems)
				return true;
			return false;
		}

		private void Init()
		{
			LayoutItems = new LayoutItemsCollection();
		}

		/// <summary>
		/// itemsCopy starts as every local item. Matched items of the same type are removed from
		/// it, and whatever is left after the merge was not in the remote set. Items with no Id
		/// never match and are always added.
		/// </summary>
		private bool UpdateLayoutItems(IEnumerable<LayoutItem> newLayoutItems)
		{
			var updated = false;
			var itemsCopy = new List<LayoutItem>(LayoutItems);

			// Update local layoutItems from remote
			foreach (var newLayoutItem in newLayoutItems)
			{
				var currentLayoutItem = newLayoutItem.Id.HasValue ? LayoutItems.GetById(newLayoutItem.Id.Value) : null;
				if (currentLayoutItem == null)
				{
					// A clone is stored, so the local collection does not share instances with the
					// remote model.
					var newLayoutItemClone = (LayoutItem)newLayoutItem.Clone();
					LayoutItems.Add(newLayoutItemClone);
					updated = true;
				}
				else if (currentLayoutItem.GetType() != newLayoutItem.GetType())
				{
					Log.Warn("Updating layout item of different type but same id!!!");
					// The old item stays in itemsCopy, so the loop below marks it removed.
					LayoutItems[LayoutItems.IndexOf(currentLayoutItem)] = (LayoutItem)newLayoutItem.Clone();
				}
				else
				{
					if (currentLayoutItem.Update(newLayoutItem, true))
					{
						updated = true;
					}
					itemsCopy.Remove(currentLayoutItem);
				}
			}

			//Remove local layoutItems that doesn't exist in remote
			foreach (var itemToRemove in itemsCopy)
			{
				// Leftover items are also flagged IsRemoved, which marks them for code still
				// holding a reference.
				LayoutItems.Remove(itemToRemove);
				itemToRemove.IsRemoved = true;
				updated = true;
			}

			// New clones were appended at the end, so the collection is sorted again before
			// returning.
			LayoutItems.Sort();
			return updated;
		}


		/// <summary>
		/// Unlike the grid variant, this descends into every ContainerViewFrame child.
		/// </summary>
		private IList<LayoutItem> GetAllCameraLayoutItems(IList<LayoutItem> list)
		{
			foreach (var item in LayoutItems)
			{
				var viewFrame = item.ViewFrame;
				if (viewFrame is CameraViewFrame)
				{
					list.Add(item);
				}
				if (viewFrame is ContainerViewFrame)
				{
					list = ((ContainerViewFrame)item.ViewFrame).GetAllCameraLayoutItems(list);
				}
			}

			return list;
		}
	}
}
