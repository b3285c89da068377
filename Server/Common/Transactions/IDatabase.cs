namespace Server.Common.Transactions
{
    /// <summary>The server's database: the legacy session access and the main repository access.</summary>
    public interface IDatabase
    {
        ILegacyDatabase Legacy { get; }

        IMainDatabase Main { get; }
    }
}
