using System;
using System.Collections.Generic;

namespace CA.Core.ApplicationSettings
{
    /// <summary>WCF naming of the product.</summary>
    public interface IWcfSettings
    {
        string ProductSuffix { get; }
    }
}
