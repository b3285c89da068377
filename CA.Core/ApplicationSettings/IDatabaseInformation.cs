using System;
using System.Collections.Generic;

namespace CA.Core.ApplicationSettings
{
    /// <summary>The product's database server.</summary>
    public interface IDatabaseInformation
    {
        string DatabaseServiceName { get; }
    }
}
