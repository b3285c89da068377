/*
 * Carries the inputs for building a status group view model: the owning collection view, the
 * header, the status code and the starting items, all fixed at construction because every setter
 * is private.
 */
namespace Client.Application.LogOn.Private.Status.ListPresentation
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Telvonex.Core.Contracts;

    internal class StatusGroupViewModelParameters
    {
        public StatusGroupViewModelParameters(ICollectionView owner, string groupHeader, ServerStatusCode statusCode, IList<IStatusItemViewModel> initialItems)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(groupHeader);
            // The status code alone is stored unchecked.
            Parameter.RequiresNotNull(initialItems);

            this.Owner = owner;
            this.GroupHeader = groupHeader;
            this.StatusCode = statusCode;
            // Keeps the caller's list itself rather than a copy, so later changes the caller makes
            // are seen here.
            this.InitialItems = initialItems;
        }

        public ICollectionView Owner { get; private set; }

        public string GroupHeader { get; private set; }

        public ServerStatusCode StatusCode { get; private set; }

        public IList<IStatusItemViewModel> InitialItems { get; private set; }
    }
}
