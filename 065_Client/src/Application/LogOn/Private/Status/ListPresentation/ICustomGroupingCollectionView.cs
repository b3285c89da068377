namespace Client.Application.LogOn.Private.Status.ListPresentation
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows.Data;
    using Telvonex.Core.Contracts;

    /// <summary>
    /// What callers use of <see cref="CustomGroupingCollectionView"/>.
    /// </summary>
    internal interface ICustomGroupingCollectionView
    {

    }
}
