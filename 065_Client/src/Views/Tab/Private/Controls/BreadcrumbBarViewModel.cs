/*
 * Holds breadcrumb state for a navigation bar. Refresh rebuilds History from a supplied list in
 * reverse order and picks the view to show. The two commands raise RequestNavigateBackTo with the
 * view a listener should go back to, and leave the navigating to that listener.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace Client.Views.Tab.Private.Controls;

internal class BreadcrumbBarViewModel : ViewModelBase, IBreadcrumbBarViewModel
{
    public event EventHandler<EventArgs<ViewBase>> RequestNavigateBackTo;
        
    public BreadcrumbBarViewModel()
    {
        // Both commands can execute only while History holds at least one view.
        NavigatedHomeCommand = new RelayCommand(NavigateHome, () => History.Any());
        NavigateBackToCommand = new RelayCommand(NavigateBackTo, o => History.Any());
    }
        
    public ICommand NavigatedHomeCommand { get; }
    public ICommand NavigateBackToCommand { get; }

    public ViewBase CurrentNavigatedView
    {
        get => Get<ViewBase>(nameof(CurrentNavigatedView));
        set => Set(value, nameof(CurrentNavigatedView));
    }
        
    public bool HasHistory
    {
        get => Get<bool>(nameof(HasHistory));
        private set => Set(value, nameof(HasHistory));
    }

    public IConcurrentObservableCollection<ViewBase> History { get; } =
        new ConcurrentObservableCollection<ViewBase>();

    /// <summary>
    /// Example: history [A, B, C] becomes History [C, B, A]; if navigatedView N is expanded,
    /// History is [N, C, B, A] and CurrentNavigatedView is N's expanded child.
    /// </summary>
    public void Refresh(ViewBase navigatedView, IReadOnlyList<ViewBase> history)
    {
        History.Clear();
        History.AddRange(history.Reverse());
        
        if (navigatedView.IsExpanded)
        {
            History.Insert(0, navigatedView);
            CurrentNavigatedView = NavigationHelper.GetExpandedChild(navigatedView);
        }
        else
        {
            CurrentNavigatedView = navigatedView;
        }

        HasHistory = History.Any();
    }

    private void NavigateBackTo(object o)
    {
        if (o is ViewBase viewBase)
        {
            RequestNavigateBackTo?.Invoke(this, new EventArgs<ViewBase>(viewBase));
        }
        else
        {
            // Navigate to start of the history queue.
            RequestNavigateBackTo?.Invoke(this, new EventArgs<ViewBase>(History.First()));
        }
    }

    private void NavigateHome()
    {
        // Last is the first entry of the list given to Refresh, A in the example above.
        RequestNavigateBackTo?.Invoke(this, new EventArgs<ViewBase>(History.Last()));
    }
}
