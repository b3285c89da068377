/*
 * Supplies menus for the AcsOnly registration. Only the application menu is offered; it is created
 * on the first read of ApplicationMenuViewModel and then reused. Unlike the Acm provider,
 * WorkspaceMenuViewModels is always empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Client.Application.ApplicationWindow;

using JetBrains.Annotations;

namespace Client.Application.Workspace.Private.Acs
{
    [Telvonex.Core.DependencyInjection.AcsOnly]
    public class AcsMenuProvider : IMenuProvider
    {
        private readonly Lazy<IAcsApplicationMenuViewModel> applicationMenuViewModel;

        public AcsMenuProvider(Lazy<IAcsApplicationMenuViewModel> applicationMenuViewModel)
        {
            this.applicationMenuViewModel = applicationMenuViewModel;
        }

        /// <inheritdoc />
        [UsedImplicitly]
        public IMenuViewModelBase ApplicationMenuViewModel => applicationMenuViewModel.Value;

        /// <inheritdoc />
        [UsedImplicitly]
        public IEnumerable<IMenuViewModelBase> WorkspaceMenuViewModels => Enumerable.Empty<IMenuViewModelBase>();
    }
}
