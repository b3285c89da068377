namespace Server.Common.Transactions
{
    using System;

    /// <summary>A read-only database session; disposing it ends the session.</summary>
    public interface ILegacyReadSession : IDisposable
    {
    }
}
