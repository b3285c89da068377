/*
 * Shows the child view frames of a salvo one at a time. The constructor stops and hides every
 * child, then makes the first child current. Each assignment to CurrentItem reruns SetVisibility
 * and then sends the current child's PTZ preset, if it has one. SetVisibility shows one child and
 * plays it together with the child NextChild returns. It stops all other children and writes a
 * start audit entry for each played child once per Initialize call. Copy drops insert a new child
 * after the current one, while move drops swap frames or fall back to the base handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Client.LiveView.Ptz;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.Views.Cameras;

namespace Client.LiveView.Views.Private.UI
{
    public class SalvoViewFrameViewModel : ViewFrameViewModel
    {
        private readonly IPtzCommandService ptzCommandService;
        /// <summary>
        /// Holds the children that have already had AuditLogStart called. Initialize clears it, so
        /// each child is logged at most once per Initialize call.
        /// </summary>
        private readonly HashSet<IViewFrameViewModel> auditLoggedItems = new HashSet<IViewFrameViewModel>();

        public SalvoViewFrameViewModel(LayoutItemDO layoutItem,
                                       IViewFrameViewModel parentViewModel,
                                       IViewPageViewModel viewPageViewModel,
                                       IViewFrameViewModelProvider viewFrameViewModelProvider,
                                       IPtzCommandService ptzCommandService)
            : base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider)
        {
            if (layoutItem == null) throw new ArgumentNullException("layoutItem");

            this.ptzCommandService = ptzCommandService;
            foreach (var child in Children)
            {
                // Switches off the child's own audit logging, so audit entries come only from
                // AuditLogStartOneTime.
                child.DoAuditLog = false;
                child.PlayState = ViewFramePlayState.Stopped;
                child.Visibility = Visibility.Hidden;
            }

            // With no children CurrentItem stays unset, so no visibility or PTZ work runs.
            if (Children.Any())
                CurrentItem = Children.First();
        }

        public SalvoViewFrameDO ViewFrame { get { return base.ViewFrame as SalvoViewFrameDO; } }
        public bool IsAuditLogInitialized { get; set; }

        public IViewFrameViewModel CurrentItem
        {
            get { return Property(() => CurrentItem); }
            set
            {
                // Null is rejected because SetVisibility and GotoPtzPreset both need a child to
                // work on.
                if (value == null)
                    throw new InvalidOperationException("Cannot set CurrentItem to null.");

                Property(() => CurrentItem, value);
                SetVisibility();
                GotoPtzPreset(CurrentItem);
            }
        }

        private IViewFrameViewModel VisibleChild
        {
            // Finds a Visible child only, so a child inserted as Collapsed by InsertViewFrame is
            // not found here.
            get { return Children.FirstOrDefault(child => child.Visibility == Visibility.Visible); }
        }

        public override int CalculateStreamCount()
        {
            if (Children.Count > 0)
            {
                // Returns the first child's count, whichever child is current.
                return Children[0].CalculateStreamCount();
            }
            return 0;
        }

        public void Initialize()
        {
            auditLoggedItems.Clear();
            IsAuditLogInitialized = true;
        }

        public override void ReplaceChildWith(IViewFrameViewModel child, LayoutItemDO layoutItem)
        {
            // The cast throws if the child's layout item is not a SalvoLayoutItemDO. The
            // replacement keeps that item's dwell time.
            var existingItem = (SalvoLayoutItemDO)child.LayoutItem;
            var newLayoutItem = new SalvoLayoutItemDO(layoutItem.ViewFrameDO, false, existingItem.DwellTime);
            base.ReplaceChildWith(child, newLayoutItem);
        }

        public override void ViewDropped(LayoutItemDO dragSource, IViewFrameViewModel dropTarget, bool isCopyAction)
        {
            if (isCopyAction == false)
            {
                base.ViewDropped(dragSource, dropTarget, false);
                return;
            }

            // A copy drop adds the dropped frame after the current child instead of replacing
            // anything.
            InsertViewFrame(dragSource.ViewFrameDO);
        }

        public override void ViewDropped(IViewFrameViewModel dragSource, IViewFrameViewModel dropTarget, bool isCopyAction)
        {
            if (isCopyAction)
            {
                InsertViewFrame(dragSource.ViewFrame);
                return;
            }

            // On the same page the two frames swap by calling ReplaceWith in both directions.
            // Otherwise the drop is handled as a move of the source's layout item.
            if (ReferenceEquals(dragSource.ViewPageViewModel, dropTarget.ViewPageViewModel))
            {
                dragSource.ReplaceWith(dropTarget);
                dropTarget.ReplaceWith(dragSource);
                return;
            }

            ViewDropped(dragSource.LayoutItem, dropTarget, false);
        }

        private void InsertViewFrame(ViewFrameDO viewFrame)
        {
            // The new item takes the current item's dwell time. This line throws when CurrentItem
            // was never set because there are no children.
            int dwellTime = ((SalvoLayoutItemDO)CurrentItem.LayoutItem).DwellTime;

            var layoutItem = new SalvoLayoutItemDO(viewFrame, false, dwellTime);
            var viewFrameViewModel = ViewFrameViewModelProvider.Create(layoutItem, this, ViewPageViewModel);
            viewFrameViewModel.Visibility = Visibility.Collapsed;

            int index = Children.IndexOf(CurrentItem);
            // For example, if the current child is at index 2, the new child goes to index 3,
            // right after it.
            Children.Insert(index + 1, viewFrameViewModel);
        }

        private void SetVisibility()
        {
            if (this.CurrentItem == null)
                throw new InvalidOperationException("CurrentItem cannot be null.");

            IList<IViewFrameViewModel> viewFrameViewModelsToShow = new List<IViewFrameViewModel>();

            // If the visible child shows the same camera as CurrentItem, that visible child stays
            // shown and CurrentItem itself stays Hidden.
            IViewFrameViewModel toShow = IsSameAsVisibleChild(CurrentItem) ? VisibleChild : CurrentItem;
            viewFrameViewModelsToShow.Add(toShow);

            IViewFrameViewModel next = NextChild(CurrentItem);
            // The next child also plays unless it shows the same camera as toShow. For children A
            // (camera 1), B (camera 1) and C (camera 2) with A current, only A plays.
            if (!IsSameCameraInViewFrame.Equals(toShow, next))
            {
                viewFrameViewModelsToShow.Add(next);
            }

            foreach (var child in Children)
            {
                if (ReferenceEquals(child, toShow))
                    child.Visibility = Visibility.Visible;
                else
                    child.Visibility = Visibility.Hidden;

            }

            
            // Children outside the show list are stopped first, and then the listed ones are set
            // to play.
            foreach (var child in Children.Except(viewFrameViewModelsToShow))
            {
                child.PlayState = ViewFramePlayState.Stopped;
            }

            foreach (var child in viewFrameViewModelsToShow)
            {
                AuditLogStartOneTime(child);
                child.PlayState = ViewFramePlayState.Playing;
            }
        
            // Moves the selection to the shown child when this frame holds the selection.
            if (HasSelection)
                toShow.IsSelected = true;
        }

        private void AuditLogStartOneTime(IViewFrameViewModel viewFrameViewModel)
        {
            // Nothing is logged until IsAuditLogInitialized is true.
            if(auditLoggedItems.Contains(viewFrameViewModel) == false && IsAuditLogInitialized)
            {
                auditLoggedItems.Add(viewFrameViewModel);
                // DoAuditLog is true only around the AuditLogStart call, then it is set back to
                // false.
                viewFrameViewModel.DoAuditLog = true;
                viewFrameViewModel.AuditLogStart();
                viewFrameViewModel.DoAuditLog = false;
            }
        }

        private bool IsSameAsVisibleChild(IViewFrameViewModel child)
        {
            if (VisibleChild == null)
                return false;

            if (IsSameCameraInViewFrame.Equals(VisibleChild, child))
                return true;

            return false;
        }

        private void GotoPtzPreset(IViewFrameViewModel viewFrameViewModel)
        {
            if (viewFrameViewModel == null) throw new ArgumentNullException("viewFrameViewModel");

            var salvoLayoutItemDo = viewFrameViewModel.LayoutItem as SalvoLayoutItemDO;
            // Items that are not salvo items, or that have no preset name, send no PTZ command.
            if (salvoLayoutItemDo == null || String.IsNullOrEmpty(salvoLayoutItemDo.PresetName))
                return;

            var cameraViewFrameDO = viewFrameViewModel.LayoutItem.ViewFrameDO as CameraViewFrameDO;
            if (cameraViewFrameDO == null)
                return;

            if (cameraViewFrameDO.CameraInfo == null)
                return;

            ptzCommandService.GotoPreset(cameraViewFrameDO.CameraInfo, salvoLayoutItemDo.PresetName);

        }
    }
}
