namespace DatabaseManagement.Tools;

internal interface IInitDb
{
    Task ExecuteAsync(InitDbArguments initDbArguments, CancellationToken ct);
}
