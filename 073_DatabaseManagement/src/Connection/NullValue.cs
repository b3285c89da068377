namespace DatabaseManagement.Connection;

/// <summary>
///     Null value helpers used to define Npgsql parameters that represent database NULL values.
/// </summary>
internal static class NullValue
{
    /// <summary>
    ///     Creates a typed SQL NULL marker.
    /// </summary>
    /// <typeparam name="T">The database-compatible CLR type that the NULL value represents.</typeparam>
    /// <returns>A typed marker that can be passed to Npgsql as a NULL parameter value.</returns>
    public static INullValue<T> Of<T>() => new TypedNullValue<T>();

    /// <summary>
    ///     Creates a typed SQL NULL marker from a runtime CLR type.
    /// </summary>
    /// <param name="type">The source CLR type. Nullable value types are represented by their underlying type.</param>
    /// <returns>A typed marker that can be passed to Npgsql as a NULL parameter value.</returns>
    public static INullValue Of(Type type)
    {
        // Only Nullable<T> is unwrapped, so Of(typeof(int?)) yields a marker whose Type is int;
        // any other type, including other generic types, is kept as given.
        Type valueType = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>) ? Nullable.GetUnderlyingType(type)! : type;

        // The non-generic marker is returned here, so callers get INullValue and not
        // INullValue<T>; code that tests for the generic interface will not match a marker made
        // from a runtime type.
        return new TypedNullValue(valueType);
    }

    /// <summary>
    ///     Replaces a <see langword="null" /> value with a typed SQL NULL marker.
    /// </summary>
    /// <typeparam name="T">The database-compatible CLR type expected by the operation.</typeparam>
    /// <param name="value">The value to inspect.</param>
    /// <returns>
    ///     The original object when it is not <see langword="null" />; otherwise a typed SQL NULL marker for
    ///     <typeparamref name="T" />.
    /// </returns>
    public static object IfNull<T>(object value) => value ?? Of<T>();

    /// <summary>
    ///     Replaces a <see langword="null" /> reference with a typed SQL NULL marker.
    /// </summary>
    /// <typeparam name="T">The database-compatible CLR type expected by the operation.</typeparam>
    /// <param name="value">The nullable reference value to inspect.</param>
    /// <returns>
    ///     The original value when it is not <see langword="null" />; otherwise a typed SQL NULL marker for
    ///     <typeparamref name="T" />.
    /// </returns>
    public static object IfNull<T>(T? value) => value ?? (object)Of<T>();

    /// <summary>
    ///     Replaces a <see langword="null" /> nullable value with a typed SQL NULL marker.
    /// </summary>
    /// <typeparam name="T">The non-nullable database-compatible CLR type of the nullable value.</typeparam>
    /// <param name="value">The nullable value to inspect.</param>
    /// <returns>
    ///     The underlying value when it has a value; otherwise a typed SQL NULL marker for
    ///     <typeparamref name="T" />.
    /// </returns>
    public static object? IfNull<T>(T? value) where T : struct => value ?? (object)Of<T>();

    /// <summary>
    ///     Provides the non-generic SQL NULL marker implementation.
    /// </summary>
    private class TypedNullValue(Type type) : INullValue
    {
        /// <summary>
        ///     Gets the database-compatible CLR type represented by the SQL NULL marker.
        /// </summary>
        public Type Type { get; } = type;

        /// <summary>
        ///     Determines whether the specified value is equivalent to this SQL NULL marker.
        /// </summary>
        /// <param name="obj">The object to compare with this SQL NULL marker.</param>
        /// <returns><see langword="true" /> when <paramref name="obj" /> represents a SQL NULL value; otherwise <see langword="false" />.</returns>
        public override bool Equals(object? obj) => obj == null                            // .NET null
                                                    || obj is DBNull                       // ADO.NET null
                                                    || obj is INullValue;                  // typed null

        /// <summary>
        ///     Returns a hash code for this SQL NULL marker.
        /// </summary>
        /// <returns>A constant hash code because all SQL NULL markers compare as equal.</returns>
        public override int GetHashCode() => 0;
    }

    /// <summary>
    ///     Provides the typed generic SQL NULL marker implementation.
    /// </summary>
    private sealed class TypedNullValue<T>() : TypedNullValue(typeof(T)), INullValue<T>
    {
    }
}
