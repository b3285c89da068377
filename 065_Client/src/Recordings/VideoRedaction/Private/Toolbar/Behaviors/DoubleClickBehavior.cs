/*
 * Handles double clicks on a ListView whose DataContext is the VideoRedactionToolbarViewModel, and
 * ignores them otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;

namespace Client.Recordings.VideoRedaction.Private.Toolbar.Behaviors;

public class DoubleClickBehavior : BehaviorBase<ListView>
{
    protected override void Initialize()
    {
        base.Initialize();
        AssociatedObject.MouseDoubleClick += OnMouseDoubleClick;
    }

    protected override void Uninitialize()
    {
        base.Uninitialize();
        AssociatedObject.MouseDoubleClick -= OnMouseDoubleClick;
    }

    private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (AssociatedObject.DataContext is not VideoRedactionToolbarViewModel viewModel)
        {
            return;
        }

        // Walks up from the clicked element; ListViewItem derives from ListBoxItem, so a click
        // anywhere in a row finds one.
        var listBoxItem = DataBindingHelper.FindParent<ListBoxItem>(e.OriginalSource as DependencyObject);
        // A click on a row goes to the first key frame; a click on empty list space adds a new
        // bounding box.
        if (listBoxItem != null)
        {
            viewModel.GotoFirstKeyFrameCommand.Execute(null);
        }
        else
        {
            viewModel.AddBoundingBoxCommand.Execute(null);
        }
    }
}
