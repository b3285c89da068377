using FirebirdSql.Data.FirebirdClient;

namespace DatabaseMaintenance
{
    /// <summary>
    /// The database statistics as the code reads them (properties); FirebirdClient 10 gives them
    /// as Get...() methods.
    /// </summary>
    internal static class FbDatabaseInfoExtensions
    {
        extension(FbDatabaseInfo info)
        {
            public int OdsVersion => info.GetOdsVersion();
            public int OdsMinorVersion => info.GetOdsMinorVersion();
            public string ServerVersion => info.GetServerVersion();
            public int SweepInterval => info.GetSweepInterval();
            public int PageSize => info.GetPageSize();
            public int DatabaseSizeInPages => info.GetDatabaseSizeInPages();
            public int ActiveTransactions => info.GetActiveTransactionsCount();
            public long NextTransaction => info.GetNextTransaction();
            public int PurgeCount => info.GetPurgeCount();
            public int Reads => info.GetReads();
            public int Writes => info.GetWrites();
            public int BackoutCount => info.GetBackoutCount();
            public int ExpungeCount => info.GetExpungeCount();
        }
    }
}
