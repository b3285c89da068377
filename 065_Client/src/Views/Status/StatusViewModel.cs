/*
 * A view model with one bindable Status text, starting as an empty string and stored through
 * ViewBase's Get/Set.
 */
namespace Client.Views.Status;

using System;
using Client.Views.Data;

public class StatusViewModel : ViewBase
{
    public StatusViewModel(LayoutItem layoutItem, ViewBase parent, Guid tabId)
        : base(layoutItem, parent, tabId)
        => this.Status = string.Empty;

    public string? Status { get => this.Get<string?>(); set => this.Set(value); }
}
