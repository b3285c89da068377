namespace Server.Common.Transactions
{
    using System;

    public interface IMainDatabase
    {
        /// <summary>Runs read in a read session with the repository it asks for and returns its result.</summary>
        TResult ReadSession<TRepository, TResult>(Func<TRepository, TResult> read);
    }
}
