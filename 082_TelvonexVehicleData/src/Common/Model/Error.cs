/*
 * Holds an error as a code and message pair, compared by value as a record, with a copy
 * constructor for with-expressions, deconstruction and an empty default.
 */
namespace Telvonex.Vehicle.Data.Common.Model
{
    /// <summary>
    /// Represents an error with a code and a message.
    /// </summary>
    public sealed record Error
    {
        private readonly string _code;
        private readonly string _message;

        public Error(string code, string message)
        {
            this._code = code;
            this._message = message;
        }

        public string code
        {
            get { return _code; }
            init { _code = value; }
        }

        public string message
        {
            get { return _message; }
            init { _message = value; }
        }

        /// <summary>
        /// With-expressions clone through this constructor, which copies both backing fields before
        /// any init setters run on the copy.
        /// </summary>
        private Error(Error original)
        {
            _code = original._code;
            _message = original._message;
        }

        public void Deconstruct(out string code, out string message)
        {
            code = this.code;
            message = this.message;
        }

        /// <summary>
        /// Records compare by value, so any Error built from two empty strings equals None.
        /// </summary>
        public static readonly Error None = new(string.Empty, string.Empty);
    }
}
