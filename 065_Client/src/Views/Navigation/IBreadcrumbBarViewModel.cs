/*
 * Declares a breadcrumb bar that is refreshed from the current view and its history. It requests
 * back navigation to a chosen view.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Threading;

namespace Client.Views.Navigation
{
    public interface IBreadcrumbBarViewModel
    {
        event EventHandler<EventArgs<ViewBase>> RequestNavigateBackTo;

        void Refresh(ViewBase current, IReadOnlyList<ViewBase> history);
    }
}
