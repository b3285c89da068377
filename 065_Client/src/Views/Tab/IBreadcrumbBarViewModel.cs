/*
 * Refreshes the breadcrumb from the current view and its history, and raises a request to navigate
 * back to a chosen ViewBase.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Threading;

namespace Client.Views.Tab
{
    public interface IBreadcrumbBarViewModel
    {
        event EventHandler<EventArgs<ViewBase>> RequestNavigateBackTo;

        void Refresh(ViewBase current, IReadOnlyList<ViewBase> history);
    }
}
