/*
 * Immutable success-or-failure outcome with an Error, created only through Success and Failure.
 */
namespace Telvonex.Vehicle.Data.Common.Model;

public class Result
{
    private Result(
        bool isSuccess,
        Error error
    )
    {
        // Success must carry Error.None and failure any other Error, so Failure(Error.None) throws
        // ArgumentException.
        if (
            isSuccess && error != Error.None ||
            !isSuccess && error == Error.None
        )
        {
            throw new ArgumentException("Invalid error", nameof(error));
        }

        IsSuccess = isSuccess;
        Error = error;
    }

    public bool IsSuccess { get; }
    public bool IsFailure => !IsSuccess;
    public Error Error { get; }

    public static Result Success() => new(true, Error.None);

    public static Result Failure(Error error) => new(false, error);
}
