namespace Server.Common.Transactions
{
    public interface ILegacyDatabase
    {
        ILegacyReadSession BeginReadSession();
    }
}
