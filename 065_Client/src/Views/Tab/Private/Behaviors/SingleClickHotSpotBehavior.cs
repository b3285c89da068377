/*
 * Turns a single left press, a touch or the Enter key on a view into a manual hotspot request
 * through IHotSpotService. Every path checks that the element's data context is a
 * NavigationTabViewModelBase with hotspot navigation enabled. Pointer paths then walk up from the
 * hit element to the nearest ViewBase data context and give up inside any button.
 * PerformHotspotNavigation is the shared end.
 */
#nullable enable
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Client.Views.Map.AuxDevices;
using Client.Views.Tab.Playback.Private;

namespace Client.Views.Tab.Private.Behaviors;

internal class SingleClickHotSpotBehavior : BehaviorBase<FrameworkElement>
{
    #region Hotspot Service

    private readonly IHotSpotService hotSpotService;

    public SingleClickHotSpotBehavior()
    {
        // Resolved once at construction, so the service must be registered before the behavior is
        // created.
        hotSpotService = ServiceResolver.Resolve<IHotSpotService>();
    }

    #endregion

    #region NavigatedView property
    private static readonly DependencyProperty NavigatedViewProperty =
        DependencyProperty.Register(nameof(NavigatedView), typeof(ViewBase), typeof(SingleClickHotSpotBehavior));

    /// <summary>
    /// The navigated view; mouse clicks only trigger hotspot navigation while it is set.
    /// </summary>
    public ViewBase NavigatedView
    {
        get => (ViewBase)GetValue(NavigatedViewProperty);
        // SetCurrentValue changes the value without replacing a binding set on this property.
        set => SetCurrentValue(NavigatedViewProperty, value);
    }
    #endregion

    #region Protected Members

    protected override void Initialize()
    {
        base.Initialize();

        // The press, not the release, is hooked despite the handler's name, so navigation happens
        // on mouse down.
        AssociatedObject.PreviewMouseLeftButtonDown += OnMouseLeftButtonUp;
        AssociatedObject.PreviewKeyDown += OnKeyDown;
        AssociatedObject.TouchDown += OnTouchDown;
    }

    protected override void Uninitialize()
    {
        base.Uninitialize();

        AssociatedObject.PreviewMouseLeftButtonDown -= OnMouseLeftButtonUp;
        AssociatedObject.PreviewKeyDown -= OnKeyDown;
        AssociatedObject.TouchDown -= OnTouchDown;
    }

    #endregion

    #region Event Processing

    private bool IsEnabled()
    {
        // False when the element is gone or its data context is not a NavigationTabViewModelBase.
        return (AssociatedObject?.DataContext as NavigationTabViewModelBase)?.NavigationConfiguration.IsHotspotNavigationEnabled ?? false;
    }

    private void OnKeyDown(object sender, KeyEventArgs e)
    {
        // Enter uses only the original source's own DataContext, with no parent walk and no button
        // check.
        if (e.Key != Key.Enter || !IsEnabled()
            ||
            ((e.OriginalSource as FrameworkElement)?.DataContext as ViewBase) is not { } dataContext) {
            return;
        }

        PerformHotspotNavigation(dataContext);
    }

    private void OnTouchDown(object? sender, TouchEventArgs e)
    {
        TryPerformHotspotNavigation(e.OriginalSource as FrameworkElement);
    }

    private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        // WPF counts clicks on each press, so the second press of a double-click has ClickCount 2
        // and is ignored. A null NavigatedView blocks all mouse navigation.
        if (e.ClickCount != 1 || NavigatedView == null) {
            return;
        }

        TryPerformHotspotNavigation(e.OriginalSource as FrameworkElement);
    }

    private void TryPerformHotspotNavigation(DependencyObject? o)
    {

        if (o == null || !IsEnabled()) {
            return;
        }

        var viewBase = DataBindingHelper.FindDataContextParent<ViewBase>(o);

        // The ViewBase is looked up before this check, but a press anywhere inside a ButtonBase is
        // left to that button.
        if (DataBindingHelper.FindVisualParent<ButtonBase>(o) != null) {
            return;
        }

        PerformHotspotNavigation(viewBase);
    }

    private void PerformHotspotNavigation(ViewBase? view)
    {
        // Skips aux device map items, containers, views already in the hotspot, and views with no
        // layout item to place.
        if (view is null
            || view is AuxDeviceMapItemViewModel
            || view is ContainerViewBase // We don't want to hotspot the container
            || view.IsInHotSpot
            || view.LayoutItem is null) {
            return;
        }

        hotSpotService.UpdateHotspot(view.LayoutItem, HotspotSource.ManualClick, null, view.IsPlaybackMode, null, false);
    }

    #endregion
}
