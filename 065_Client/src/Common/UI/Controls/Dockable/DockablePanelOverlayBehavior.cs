using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;

using Client.Common.UI.UIHelpers;

using Telvonex.UI.Mvvm;

using UserControl = System.Windows.Controls.UserControl;
using Point = System.Windows.Point;
using Forms = System.Windows.Forms;
using DockablePanel = Client.Common.UI.Controls.Dockable.DockablePanel;

namespace Client.Common.UI.Controls.Dockable
{
    /// <summary>
    /// Attached behavior for <see cref="DockablePanel"/> that owns the edge cue overlay:
    /// a small arrow indicator that sits at the panel's edge when the panel content is
    /// hidden, and reveals the panel on hover. The behavior is also responsible for
    /// detecting whether the window currently hosts a <see cref="HwndHost"/> descendant
    /// and only allowing overlay-managed reveal in that case.
    /// </summary>
    internal class DockablePanelOverlayBehavior : Telvonex.UI.Mvvm.BehaviorBase<DockablePanel>
    {
        private const double CueWidth = 50.0;
        private const double CueHeight = 17.417;
        private const double EdgeBandHeight = 3.0;

        private System.Windows.Controls.Primitives.Popup cuePopup;
        private readonly DispatcherTimer pollTimer = new DispatcherTimer()
        {
            Interval = TimeSpan.FromMilliseconds(100),
        };

        private bool isRevealed = false;
        private bool hasNativeChild = false;
        /// <summary>
        /// Starts at the threshold so the first visible tick scans at once instead of waiting five
        /// ticks.
        /// </summary>
        private int ticksSinceNativeScan = NativeChildRescanTicks;

        /// <summary>
        /// At the 100 ms poll interval a value of 5 makes the visual-tree scan run about every 600
        /// ms; the count rises to 5 and the next tick scans.
        /// </summary>
        private const int NativeChildRescanTicks = 5;

        protected override void Initialize()
        {
            base.Initialize();
            pollTimer.Tick += OnPollTimerTick;
            pollTimer.Start();
        }

        protected override void Uninitialize()
        {
            // Cleared before teardown so the panel does not stay in overlay-managed mode after the
            // behavior is gone.
            AssociatedObject.IsOverlayManaged = false;
            base.Uninitialize();

            pollTimer.Stop();
            pollTimer.Tick -= OnPollTimerTick;
            HideCue();
            cuePopup = null;
        }

        private void OnPollTimerTick(object sender, EventArgs e)
        {
            var window = Window.GetWindow(AssociatedObject);
            if (window == null || AssociatedObject.IsDocked || !AssociatedObject.IsVisible)
            {
                // Forces a fresh native-child scan as soon as the panel becomes undocked and
                // visible again.
                ticksSinceNativeScan = NativeChildRescanTicks;
                Reset(window);
                return;
            }

            RefreshNativeChildState(window);

            if (!hasNativeChild)
            {
                Reset(window);
                return;
            }

            // "Keep panel open" suppresses auto-collapse: a panel that is pinned
            // open should reveal and stay revealed regardless of cursor location.
            bool inRevealZone = AssociatedObject.KeepPanelOpen
                || IsCursorInHoverZone(window)
                || (isRevealed && IsCursorOverRevealedPanel(window));

            if (inRevealZone && !isRevealed)
            {
                isRevealed = true;
                HideCue();
                AssociatedObject.BeginReveal();
                ApplyNativeChildInsets(window, reveal: true);
            }
            else if (!inRevealZone && isRevealed)
            {
                isRevealed = false;
                AssociatedObject.BeginCollapse();
                ApplyNativeChildInsets(window, reveal: false);
            }
            else if (!isRevealed && AssociatedObject.AnimationValue <= 0)
            {
                ShowCue(window);
            }
        }

        private void Reset(Window window)
        {
            HideCue();
            // Collapse runs only from the revealed state, so repeated resets on every tick do not
            // restart animations.
            if (isRevealed)
            {
                isRevealed = false;
                AssociatedObject.BeginCollapse();
                ApplyNativeChildInsets(window, reveal: false);
            }
        }

        /// <summary>
        /// Recomputes (and caches) whether the window contains an <see cref="HwndHost"/>.
        /// Throttled off the per-tick path because the scan walks the visual tree.
        /// </summary>
        private void RefreshNativeChildState(Window window)
        {
            if (ticksSinceNativeScan >= NativeChildRescanTicks)
            {
                ticksSinceNativeScan = 0;
                hasNativeChild = HasNativeChild(window);
                AssociatedObject.IsOverlayManaged = hasNativeChild;
            }
            else
            {
                ticksSinceNativeScan++;
            }
        }

        #region Reveal-zone and rect math

        /// <summary>
        /// Returns true if the cursor is currently positioned within the panel's reveal
        /// zone (the cue arrow for bottom placement, a thin top edge strip otherwise)
        /// in window-relative coordinates.
        /// </summary>
        private bool IsCursorInHoverZone(Window window)
        {
            if (!TryGetCursorPosition(window, out var point)
                || !TryGetRevealZoneRect(window, out var revealZone))
            {
                return false;
            }

            return revealZone.Contains(point);
        }

        private bool TryGetRevealZoneRect(Window window, out Rect revealZone)
        {
            // Bottom placement uses the cue arrow itself as the hover target; other placements use
            // a strip EdgeBandHeight high along the panel's top edge.
            if (AssociatedObject.Placement == PlacementMode.Bottom)
            {
                return TryGetCueRect(window, out revealZone);
            }

            revealZone = default;
            if (!TryGetPanelRect(window, out var panelRect))
            {
                return false;
            }

            revealZone = new Rect(panelRect.Left, panelRect.Top, panelRect.Width, EdgeBandHeight);
            return true;
        }

        private bool IsCursorOverRevealedPanel(Window window)
        {
            if (!TryGetCursorPosition(window, out var point)
                || !TryGetRevealedRect(window, out var revealed))
            {
                return false;
            }

            return revealed.Contains(point);
        }

        private bool TryGetRevealedRect(Window window, out Rect revealed)
        {
            revealed = default;
            if (!TryGetPanelRect(window, out var panelRect))
            {
                return false;
            }

            var height = AssociatedObject.GetRevealedHeight();
            // For bottom placement the revealed area grows upward from the panel's bottom edge.
            var top = AssociatedObject.Placement == PlacementMode.Bottom
                ? panelRect.Bottom - height
                : panelRect.Top;

            revealed = new Rect(panelRect.Left, top, panelRect.Width, height);
            return true;
        }

        private bool TryGetCueRect(Window window, out Rect cueRect)
        {
            cueRect = default;
            if (!TryGetPanelRect(window, out var panelRect))
            {
                return false;
            }

            // Centred horizontally. Example: a 400-wide panel at left 100 gives a cue left of 100
            // + (400 - 50) / 2 = 275.
            var left = panelRect.Left + (panelRect.Width - CueWidth) / 2;
            var top = AssociatedObject.Placement == PlacementMode.Bottom
                ? panelRect.Bottom - CueHeight
                : panelRect.Top;

            cueRect = new Rect(left, top, CueWidth, CueHeight);
            return true;
        }

        private bool TryGetPanelRect(Window window, out Rect panelRect)
        {
            panelRect = default;
            // A collapsed or unmeasured panel has no usable rect, and every hover, cue and inset
            // test then fails closed.
            if (!AssociatedObject.IsVisible
                || AssociatedObject.ActualWidth <= 0
                || AssociatedObject.ActualHeight <= 0)
            {
                return false;
            }

            var origin = AssociatedObject.TranslatePoint(new Point(0, 0), window);
            panelRect = new Rect(origin, new Size(AssociatedObject.ActualWidth, AssociatedObject.ActualHeight));
            return true;
        }

        private bool TryGetCursorPosition(Window window, out Point windowRelative)
        {
            windowRelative = default;
            // Without a composition target the window is not connected to a presentation source,
            // and PointFromScreen would throw.
            var source = PresentationSource.FromVisual(window);
            if (source?.CompositionTarget == null)
            {
                return false;
            }

            // Cursor position is read from Windows Forms in screen pixels, so the hover test also
            // works while the pointer is over a native child that does not raise WPF mouse events.
            var screenPos = Forms.Cursor.Position;
            windowRelative = window.PointFromScreen(new Point(screenPos.X, screenPos.Y));
            return true;
        }

        #endregion

        #region Cue popup (sits on top of the host window, above the panel)

        private void ShowCue(Window window)
        {
            if (!TryGetCueRect(window, out var cueRect))
            {
                HideCue();
                return;
            }

            // The popup is built once, with the arrow direction fixed at that moment; a later
            // change of Placement does not redraw the arrow.
            if (cuePopup == null)
            {
                cuePopup = new System.Windows.Controls.Primitives.Popup()
                {
                    AllowsTransparency = true,
                    Placement = PlacementMode.Relative,
                    PlacementTarget = window,
                    PopupAnimation = PopupAnimation.Fade,
                    Child = CreateCueVisual(pointingUp: AssociatedObject.Placement == PlacementMode.Bottom),
                };
            }

            cuePopup.HorizontalOffset = cueRect.Left;
            cuePopup.VerticalOffset = cueRect.Top;

            if (!cuePopup.IsOpen)
            {
                cuePopup.IsOpen = true;
            }
        }

        private void HideCue()
        {
            if (cuePopup != null)
            {
                cuePopup.IsOpen = false;
            }
        }

        private static FrameworkElement CreateCueVisual(bool pointingUp)
        {
            var background = Application.Current.TryFindResource(Client.Themes.StyleKeys.AcsBrushKeys.DockablePanelArrowBackground) as Brush
                ?? Brushes.Black;
            var foreground = Application.Current.TryFindResource(Client.Themes.StyleKeys.AcsBrushKeys.DockablePanelArrowForeground) as Brush
                ?? Brushes.White;

            var canvas = new Canvas() { Width = CueWidth, Height = CueHeight, Background = Brushes.Transparent };

            var fill = new Path()
            {
                Data = Geometry.Parse(pointingUp
                    ? "M0,16 A4,3 0 0 1 50,16"
                    : "M0,0 A4,3 0 0 0 50,0"),
                Fill = background,
                Stretch = Stretch.Fill,
                Width = CueWidth,
                Height = CueHeight,
            };
            canvas.Children.Add(fill);

            var point = new Path()
            {
                Data = Geometry.Parse(pointingUp ? "M0,10 L10,0 20,10 Z" : "M0,0 L10,10 20,0 Z"),
                Fill = foreground,
            };
            Canvas.SetLeft(point, 15);
            // The 20x10 arrow sits at left 15 and is centred in the 50-wide cue.
            Canvas.SetTop(point, 2.5);
            canvas.Children.Add(point);
            return canvas;
        }

        #endregion

        #region Native child (shared content) coordination

        /// <summary>
        /// Inflates each native child's own margin by the overlap with the revealed panel
        /// so the child stops at the revealed panel's near edge instead of extending
        /// across it. On collapse, the inset animates back to zero.
        /// </summary>
        private void ApplyNativeChildInsets(Window window, bool reveal)
        {
            if (window == null)
            {
                return;
            }

            // Revealed rect is computed once, not per child: the panel, not the
            // child, defines where its own edge is, so every child under it
            // should be inset to the same boundary.
            Rect revealedRect = Rect.Empty;
            // On reveal with no measurable panel, children are left as they are; on collapse no
            // rect is needed because every inset goes to zero.
            if (reveal && !TryGetRevealedRect(window, out revealedRect))
            {
                return;
            }

            foreach (var child in GetNativeChildren(window))
            {
                var inset = 0d;
                if (reveal
                    && TryGetNaturalRect(child, window, out var children)
                    && children.IntersectsWith(revealedRect))
                {
                    // Overlap depth from the panel's near edge. Example: bottom placement, child
                    // bottom 600, revealed top 520, inset 80.
                    inset = AssociatedObject.Placement == PlacementMode.Bottom
                        ? children.Bottom - revealedRect.Top
                        : revealedRect.Bottom - children.Top;
                    // Clamped to [0, child height], so a panel that covers the whole child shrinks
                    // it to nothing rather than to a negative height.
                    inset = Math.Max(0, Math.Min(inset, children.Height));
                }
                AnimateInset(child, inset);
            }
        }

        private void AnimateInset(FrameworkElement child, double inset)
        {
            // A zero inset means collapse; an overlapping reveal that clamps to zero also takes
            // the collapse timing.
            var isRevealing = inset > 0;
            var current = child.Margin;
            var natural = (Thickness)child.GetAnimationBaseValue(FrameworkElement.MarginProperty);
            // Only the edge facing the panel changes, to the child's own margin plus the inset; the
            // other three sides keep the child's current margin, which may be mid-animation.
            var target = AssociatedObject.Placement == PlacementMode.Bottom
                ? new Thickness(current.Left, current.Top, current.Right, natural.Bottom + inset)
                : new Thickness(current.Left, natural.Top + inset, current.Right, current.Bottom);

            var anim = new ThicknessAnimation()
            {
                To = target,
                Duration = isRevealing ? TimeSpan.FromMilliseconds(250) : TimeSpan.FromMilliseconds(300),
                BeginTime = isRevealing ? TimeSpan.Zero : TimeSpan.FromMilliseconds(300),
                EasingFunction = new QuadraticEase() { EasingMode = EasingMode.EaseIn },
            };

            // BeginAnimation replaces any running margin animation on the child, so a collapse
            // started mid-reveal takes over from the current animated margin without a jump.
            child.BeginAnimation(FrameworkElement.MarginProperty, anim);
        }

        /// <summary>
        /// Returns the native child's current layout-slot rect, translated into
        /// window coordinates, or false if the child isn't currently laid out.
        /// </summary>
        private static bool TryGetNaturalRect(FrameworkElement child, Window window, out Rect naturalRect)
        {
            naturalRect = default;
            // A child that is detached, or under a different window, cannot be translated into
            // this window's coordinates.
            if (!(VisualTreeHelper.GetParent(child) is UIElement parent) || !parent.IsDescendantOf(window))
            {
                return false;
            }

            var slot = LayoutInformation.GetLayoutSlot(child);
            // A zero-size slot means the child has not been laid out yet; it is skipped for the
            // overlap test and then gets a zero inset.
            if (slot.IsEmpty || slot.Width <= 0 || slot.Height <= 0)
            {
                return false;
            }

            naturalRect = parent.TransformToAncestor(window).TransformBounds(slot);
            return true;
        }

        /// <summary>
        /// Returns true if the window's visual tree contains any native child.
        /// </summary>
        private static bool HasNativeChild(Window window)
        {
            // Stops at the first match, so a positive scan does not enumerate the whole tree.
            foreach (var _ in GetNativeChildren(window))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches for any <see cref="HwndHost"/> in the window's visual subtree.
        /// </summary>
        private static IEnumerable<FrameworkElement> GetNativeChildren(Window window)
        {
            return DataBindingHelper.FindVisualChildren<HwndHost>(window);
        }

        #endregion
    }
}
