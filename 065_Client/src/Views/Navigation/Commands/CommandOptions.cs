/*
 * Carries a host view model and an optional function giving commands the current parent folder.
 */
using System;
using Telvonex.UI.Mvvm;
using Client.Views.Data;

namespace Client.Views.Navigation.Commands
{
   public class CommandOptions
   {
      private readonly Func<FolderViewFrame> getParentFunc;

      public CommandOptions(IViewModelBase hostViewModel, Func<FolderViewFrame> getParentFunc = null)
      {
         this.getParentFunc = getParentFunc;
         HostViewModel = hostViewModel;
      }

      public IViewModelBase HostViewModel { get; private set; }

      /// <summary>
      /// Invokes the function on every read, and yields null when none was given.
      /// </summary>
      public FolderViewFrame Parent => getParentFunc?.Invoke();
   }
}
