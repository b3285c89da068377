namespace DatabaseManagement.Connection;

/// <summary>
/// A typed SQL NULL passed as a parameter value.
/// </summary>
internal interface INullValue
{
    Type Type { get; }
}

internal interface INullValue<T> : INullValue
{
}
