/*
 * Holds every value received or set for one header name and presents them either one by one or
 * joined with ", " as a single string. Equality, the hash code, ToString and the implicit string
 * conversion all work on that joined string together with the Key. HttpHeaderCollection creates an
 * instance on the first value and calls AddValue for each repeat, so an instance never holds fewer
 * than one value.
 */
namespace MediaServer.Http
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Represents a collection of HTTP header entries for a single key.
    /// </summary>
    public class HttpHeaderEntryCollection : IEnumerable<string>
    {
        /// <summary>
        /// The list of HTTP header entries for a certain <see cref="Key"/>.
        /// </summary>
        private readonly List<string> entries = new List<string>();
        
        /// <summary>
        /// Initializes a new instance of the <see cref="HttpHeaderEntryCollection"/> class.
        /// </summary>
        /// <param name="key">
        /// The HTTP client header key
        /// </param>
        /// <param name="value">
        /// The HTTP header value
        /// </param>
        public HttpHeaderEntryCollection(string key, string value)
        {
            // Key keeps the caller's exact spelling, and Equals and == compare it
            // case-sensitively.
            this.Key = key;
            this.entries.Add(value);
        }

        /// <summary>
        /// Gets the HTTP header key.
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// Gets the all values that belongs to a single header key.
        /// </summary>
        public IEnumerable<string> Values
        {
            get
            {
                // Returns the backing list itself, not a copy, so later AddValue calls show
                // through any reference obtained here.
                return this.entries;
            }
        }

        /// <summary>
        /// Gets the HTTP header value as a string. If there are more than one values, they are separated
        /// by ', '
        /// </summary>
        public string Value
        {
            get
            {
                // Joins the values in order, with ", " before every value except the first:
                // entries "gzip" and "deflate" give "gzip, deflate", and a single entry comes back
                // unchanged.
                var str = new StringBuilder();
                for (int i = 0; i < this.entries.Count; i++)
                {
                    str.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, "{0}{1}", i > 0 ? ", " : string.Empty, this.entries[i]);
                }
                return str.ToString();
            }
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="HttpHeaderEntryCollection"/> to <see cref="String"/>.
        /// Uses the Value property to get the string representation (including separating values with ', ')
        /// </summary>
        /// <param name="header">
        /// The <see cref="HttpHeaderEntryCollection"/> to cast.
        /// </param>
        /// <returns>
        /// The <see cref="String"/> string representation of the given header (including separating values with ', ')
        /// </returns>
        public static implicit operator string(HttpHeaderEntryCollection header)
        {
            // Lets an entry be passed wherever a string is expected, for example as the
            // Content-Length text parsed by HttpOutboundResponse; it yields the joined Value.
            return header.Value;
        }

        /// <summary>
        /// Equality operator
        /// </summary>
        /// <param name="lv">
        /// Left value
        /// </param>
        /// <param name="rv">
        /// Right value
        /// </param>
        /// <returns>
        /// True if equal, otherwise false.
        /// </returns>
        public static bool operator ==(HttpHeaderEntryCollection lv, HttpHeaderEntryCollection rv)
        {
            // Same reference, including both null, counts as equal before any member is read.
            if (ReferenceEquals(lv, rv))
            {
                return true;
            }

            // Exactly one null side is unequal; this test must come first so Key is never read on
            // null.
            if (ReferenceEquals(lv, null) || ReferenceEquals(rv, null))
            {
                return false;
            }

            // Compares the Key case-sensitively and the joined text, not the individual values, so
            // a single value "a, b" equals the two values "a" and "b" under the same key.
            return lv.Key == rv.Key && lv.Value == rv.Value;
        }

        /// <summary>
        /// Non equality operator
        /// </summary>
        /// <param name="lv">
        /// Left value
        /// </param>
        /// <param name="rv">
        /// Right value
        /// </param>
        /// <returns>
        /// True if non equal, otherwise false.
        /// </returns>
        public static bool operator !=(HttpHeaderEntryCollection lv, HttpHeaderEntryCollection rv)
        {
            return !(lv == rv);
        }

        /// <summary>
        /// Adds another value to header key
        /// </summary>
        /// <param name="value">
        /// The header value
        /// </param>
        public void AddValue(string value)
        {
            // Duplicate values are kept, not collapsed, so two identical headers produce "x, x".
            this.entries.Add(value);
        }

        /// <summary>
        /// Gets the string value at the specified index.
        /// </summary>
        /// <param name="index">
        /// Index of the value to return.
        /// </param>
        /// <returns>
        /// the string value.
        /// </returns>
        public string ValueAt(int index)
        {
            // Index follows insertion order; an index outside 0 to count minus one makes List
            // throw ArgumentOutOfRangeException.
            return this.entries[index];
        }

        /// <summary>
        /// Gets the string representation of the header key and associated values.
        /// </summary>
        /// <returns>
        /// The string representation of the header.
        /// </returns>
        public override string ToString()
        {
            // Prints only the joined values, without the key.
            return this.Value;
        }

        /// <summary>
        /// Checks for equality with another object.
        /// </summary>
        /// <param name="obj">
        /// The object to check for equality with.
        /// </param>
        /// <returns>
        /// True if the given object is equal to this one, otherwise false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // The as-cast makes a non-HttpHeaderEntryCollection argument, or null, compare
            // unequal.
            var rv = obj as HttpHeaderEntryCollection;
            if (rv == null)
            {
                return false;
            }

            return this.Key == rv.Key && this.Value == rv.Value;
        }

        /// <summary>
        /// Gets the hash code for this object.
        /// </summary>
        /// <returns>
        /// The hash code for this object.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashes the key followed by the joined values, so two objects that Equals treats as
            // equal always produce the same hash.
            return (this.Key + this.Value).GetHashCode();
        }

        /// <summary>
        /// Gets an enumerator for iterating over the values of a HTTP header key.
        /// </summary>
        /// <returns>
        /// An Enumerator for iterating over the values of a HTTP header key.
        /// </returns>
        public IEnumerator GetEnumerator()
        {
            // Non-generic form over the raw list, yielding each value as object.
            return this.entries.GetEnumerator();
        }

        /// <summary>
        /// Gets an enumerator for iterating over the values of a HTTP header key.
        /// </summary>
        /// <returns>
        /// An Enumerator for iterating over the values of a HTTP header key.
        /// </returns>      
        IEnumerator<string> IEnumerable<string>.GetEnumerator()
        {
            // Yields values one by one in insertion order.
            foreach(string value in this.entries)
            {
                yield return value;
            }
        }
    }
}
