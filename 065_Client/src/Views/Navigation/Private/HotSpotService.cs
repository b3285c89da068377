/*
 * Marked SingleInstance; UpdateHotspot republishes the given view model's LayoutItem to
 * HotSpotUpdated subscribers.
 */
namespace Client.Views.Navigation.Private
{
  using System;

  using Telvonex.Core.DependencyInjection;

  [SingleInstance]
  internal class HotSpotService : IHotSpotService
  {
    public event EventHandler<HotSpotEventArgs> HotSpotUpdated;

    public void UpdateHotspot(ViewBase viewModel)
    {
      this.HotSpotUpdated?.Invoke(this, new HotSpotEventArgs(viewModel.LayoutItem));
    }
  }
}
