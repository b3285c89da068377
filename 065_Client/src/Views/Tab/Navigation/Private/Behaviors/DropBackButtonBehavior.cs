/*
 * Lets a navigation back button take part in drag and drop. The target is the parent of the
 * currently navigated parent, and only when it is a folder; dropped items are appended after its
 * last child. Holding a valid drag over the button for one second navigates up one level. The
 * stopwatch is restarted then, so hovering on climbs a further level each second. The stopwatch is
 * cleared on leave, on a rejected drag, on drop and when the coordinator ends the drag session.
 * Initialize and Uninitialize pair the event and coordinator subscriptions.
 */
namespace Client.Views.Tab.Navigation.Private.Behaviors;

using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common.UI.DragAndDrop;
using Client.Common.UI.UIHelpers;

public sealed class DropBackButtonBehavior : BehaviorBase<Button>, IDragSessionParticipant
{
    private static readonly TimeSpan HoverTime = TimeSpan.FromSeconds(1);

    private readonly IDragSessionCoordinator dragSessionCoordinator;
    /// <summary>
    /// Measures how long a valid drag has stayed over the button.
    /// </summary>
    private readonly Stopwatch stopwatch = new();

    public DropBackButtonBehavior()
    {
        this.dragSessionCoordinator = ServiceResolver.Resolve<IDragSessionCoordinator>();
    }

    void IDragSessionParticipant.OnDragSessionStarted()
    {
    }

    void IDragSessionParticipant.OnDragSessionEnded()
    {
        // Makes sure the next drag session starts its hover time from zero.
        this.stopwatch.Reset();
    }

    protected override void Initialize()
    {
        base.Initialize();
        this.AssociatedObject.DragOver += this.OnDragOver;
        this.AssociatedObject.Drop += this.OnDrop;
        this.AssociatedObject.MouseLeave += this.OnMouseLeave;
        // Registering with the coordinator is what makes OnDragSessionEnded reach this behavior.
        this.dragSessionCoordinator.AddParticipant(this);
    }

    protected override void Uninitialize()
    {
        base.Uninitialize();
        this.AssociatedObject.DragOver -= this.OnDragOver;
        this.AssociatedObject.Drop -= this.OnDrop;
        this.AssociatedObject.MouseLeave -= this.OnMouseLeave;
        this.dragSessionCoordinator.RemoveParticipant(this);
    }

    /// <summary>
    /// Rejects the drag and clears the hover time, so the one-second wait starts again on the next
    /// valid hover.
    /// </summary>
    private void SetDragEffectNone(DragEventArgs e)
    {
        this.stopwatch.Reset();
        e.Handled = true;
        e.Effects = DragDropEffects.None;
    }

    /// <summary>
    /// Returns false unless the grandparent of the current view is a folder. On success, index is
    /// that folder's child count, which means the end of the list; for a folder with 3 children it
    /// is 3.
    /// </summary>
    private static bool TryGetParentAndIndex(INavigationViewModel viewModel, out NavigationItem parent, out int index)
    {
        index = 0;
        parent = viewModel.NavigatedParent?.Parent;
        if (parent?.ViewFrame is not Data.FolderViewFrame)
            return false;

        index = parent.Children.Count();
        return true;
    }

    private void OnDragOver(object sender, DragEventArgs e)
    {
        if (this.AssociatedObject.DataContext is not NavigationViewModel vm || !TryGetParentAndIndex(vm, out var parent, out var index))
        {
            this.SetDragEffectNone(e);
            return;
        }

        var items = DragAndDropHelper.GetNavigationItemsData(e);
        if (!DragAndDropHelper.CanDrop(vm.GetPlugin(parent.Owner), parent, index, items))
        {
            this.SetDragEffectNone(e);
            return;
        }

        // Start does nothing while the stopwatch is running, so repeated DragOver events build up
        // time instead of restarting it.
        this.stopwatch.Start();

        if (this.stopwatch.Elapsed < HoverTime)
            return;

        // Restart rather than Reset, so continued hovering counts toward the next level up.
        this.stopwatch.Restart();
        vm.NavigatedParent = parent;
    }

    private void OnDrop(object sender, DragEventArgs e)
    {
        if (this.AssociatedObject.DataContext is not NavigationViewModel vm || !TryGetParentAndIndex(vm, out var parent, out var index))
        {
            this.SetDragEffectNone(e);
            return;
        }

        var items = DragAndDropHelper.GetNavigationItemsData(e);
        var plugin = vm.GetPlugin(parent.Owner);
        if (!DragAndDropHelper.CanDrop(plugin, parent, index, items))
        {
            this.SetDragEffectNone(e);
            return;
        }

        this.stopwatch.Reset();
        // The plugin's drop runs off the UI thread, and the task is passed to CrashOnFaulted.
        Task.Run(() => plugin.Drop(vm.Owner, parent, index, items)).CrashOnFaulted();
    }

    private void OnMouseLeave(object sender, MouseEventArgs e)
    {
        this.stopwatch.Reset();
    }
}
