/*
 * Attaches a render window to the window that hosts the associated element once the element is
 * loaded, and detaches it again on unload. Loaded queues an AttachRenderWindow call at ContextIdle
 * priority. That call carries the element, its owner window and the Background, Margin and
 * AutomationId values as geometry parameters. Unloaded aborts the queued call if it has not run
 * yet, asks the service whether the owner window has a render window attached, and detaches it if
 * so. The owner window is remembered between the two events so the detach targets the same window
 * the attach used.
 */
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;

namespace Telvonex.MediaEngine.UI;

[SupportedOSPlatform("windows7.0")]
public class AttachRenderWindowBehavior : BehaviorBase<FrameworkElement>
{
    /// <summary>
    /// Resolved once in the constructor; every attach, query and detach goes through this instance.
    /// </summary>
    private readonly IRenderWindowService renderWindowService;
    private Window? ownerWindow;
    /// <summary>
    /// Handle to the queued attach, kept so OnUnloaded can abort it before it runs.
    /// </summary>
    private DispatcherOperation? pendingAttach;

    public AttachRenderWindowBehavior()
    {
        this.renderWindowService = ServiceResolver.Resolve<IRenderWindowService>();
    }

    public Brush Background
    {
        get => (Brush)GetValue(BackgroundProperty);
        set => SetValue(BackgroundProperty, value);
    }

    public Thickness Margin
    {
        get => (Thickness)GetValue(MarginProperty);
        set => SetValue(MarginProperty, value);
    }

    public string AutomationId
    {
        get => (string)GetValue(AutomationIdProperty);
        set => SetValue(AutomationIdProperty, value);
    }

    protected override void Initialize()
    {
        this.AssociatedObject.Loaded += this.OnLoaded;
        this.AssociatedObject.Unloaded += this.OnUnloaded;

        // Loaded does not fire again for an element that is already loaded, so the attach is
        // started directly.
        if (this.AssociatedObject.IsLoaded)
        {
            this.OnLoaded(this, new RoutedEventArgs());
        }
    }

    protected override void Uninitialize()
    {
        this.AssociatedObject.Loaded -= this.OnLoaded;
        this.AssociatedObject.Unloaded -= this.OnUnloaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs args)
    {
        this.ownerWindow = Window.GetWindow(this.AssociatedObject);
        // ContextIdle lets layout and rendering finish first. The lambda reads Background, Margin
        // and AutomationId when it runs, not when it is queued.
        this.pendingAttach = this.Dispatcher.BeginInvoke(() => this.renderWindowService.AttachRenderWindow(new RenderWindowGeometryParameters(this.AssociatedObject, this.ownerWindow, this.Background, this.Margin, this.AutomationId)), DispatcherPriority.ContextIdle);
    }

    private void OnUnloaded(object sender, RoutedEventArgs args)
    {
        // An attach that is still queued is dropped, so it cannot run for an unloaded element.
        this.pendingAttach?.Abort();
        this.pendingAttach = null;

        if (this.ownerWindow is null || !this.renderWindowService.IsRenderWindowAttached(this.ownerWindow))
        {
            return;
        }

        this.renderWindowService.DetachRenderWindow(this.ownerWindow);
        this.ownerWindow = null;
    }

    /// <summary>
    /// The defaults are a black background, zero margin and an empty automation id.
    /// </summary>
    public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register(
        nameof(Background),
        typeof(Brush),
        typeof(AttachRenderWindowBehavior),
        new FrameworkPropertyMetadata(Brushes.Black));

    public static readonly DependencyProperty MarginProperty = DependencyProperty.Register(
        nameof(Margin),
        typeof(Thickness),
        typeof(AttachRenderWindowBehavior),
        new PropertyMetadata(new Thickness(0)));

    public static readonly DependencyProperty AutomationIdProperty = DependencyProperty.Register(
        nameof(AutomationId),
        typeof(string),
        typeof(AttachRenderWindowBehavior),
        new PropertyMetadata(string.Empty));
}
