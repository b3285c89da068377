/*
 * Declares moving a tab to a screen, and listing the screens available for a view model or a view.
 */
using System.Collections.Generic;
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Common.UI;

namespace Client.Tabs
{
    public interface IMoveTabService
    {
        void MoveTabTo(ITabViewModel tab, Screen screen);

        IReadOnlyList<Screen> GetPossibleScreens(ViewModelBase currentViewModel);

        IReadOnlyList<Screen> GetPossibleScreens(FrameworkElement view);
    }
}
