namespace Client.Views.Cameras.Private.Modules.InstantReplay
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;
    using Telvonex.Core.Threading;
    using Client.Common.UI;
    using Client.Common.UI.Controls.ManualButtons;

    /// <summary>
    /// What callers use of <see cref="InstantReplayCameraViewModule"/>.
    /// </summary>
    internal interface IInstantReplayCameraViewModule
    {
        event EventHandler<EventArgs<bool>> SelectionRequested;

        event EventHandler<EventArgs<IReadOnlyList<MenuItemViewModel>>> MenuItemsUpdated;

        Func<bool> IsInContainer { get; set; }

        ICommand LiveCommand { get; }

        IManualRecorderButtonViewModel ManualRecorderButtonViewModel { get; }
    }
}
