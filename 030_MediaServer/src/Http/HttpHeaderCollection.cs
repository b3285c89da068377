/*
 * Keeps one HttpHeaderEntryCollection per header name, matched case-insensitively and kept in the
 * order the names were first added, so a repeated header adds another value under its existing
 * name instead of a second entry. Both incoming requests and outgoing responses use it, and
 * iteration yields the per-name collections in insertion order.
 */
namespace MediaServer.Http
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;

    /// <summary>
    /// Class representing an indexed collection of HTTP header entries.
    /// </summary>
    public class HttpHeaderCollection : IEnumerable<HttpHeaderEntryCollection>
    {
        /// <summary>    
        /// The headers collection.
        /// </summary>
        private readonly OrderedDictionary headers = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);

        
        /// <summary>
        /// Gets the header entry at the specified index.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <returns>
        /// The header entry for the specified index (key), or null if not found.
        /// </returns>
        public HttpHeaderEntryCollection this[string key]
        {
            get
            {
                // OrderedDictionary's string indexer returns null for an absent key rather than
                // throwing, so callers should check Contains first or handle null.
                return (HttpHeaderEntryCollection)this.headers[key];
            }
        }

        /// <summary>
        /// Adds another value for a new or existing header key.
        /// </summary>
        /// <param name="key">
        /// The header key.
        /// </param>
        /// <param name="value">
        /// The header value
        /// </param>
        public void Add(string key, string value)
        {
            // Merging here keeps exactly one entry per case-insensitive name; adding "Accept: a"
            // and then "accept: b" gives one entry whose Value is "a, b".
            if (this.headers.Contains(key))
            {
                ((HttpHeaderEntryCollection)this.headers[key]).AddValue(value);
            }
            else
            {
                this.headers.Add(key, new HttpHeaderEntryCollection(key, value));
            }
        }

        /// <summary>
        /// Checks if the given key exists in the HTTP headers.
        /// </summary>
        /// <param name="key">
        /// The key to check for.
        /// </param>
        /// <returns>
        /// True if the key is found, otherwise false.
        /// </returns>
        public bool Contains(string key)
        {
            return this.headers.Contains(key);
        }

        /// <summary>
        /// Gets the enumerator for this HTTP header collection.
        /// </summary>
        /// <returns>
        /// The HTTP header collection enumerator.
        /// </returns>
        IEnumerator<HttpHeaderEntryCollection> IEnumerable<HttpHeaderEntryCollection>.GetEnumerator()
        {
            // Walks the dictionary's values in insertion order and casts each one, which always
            // succeeds because Add only ever stores HttpHeaderEntryCollection instances.
            var enumerator = this.headers.Values.GetEnumerator();
            while (enumerator.MoveNext())
            {
                yield return enumerator.Current as HttpHeaderEntryCollection;
            }
        }

        /// <summary>
        /// Gets the enumerator for this HTTP header collection.
        /// </summary>
        /// <returns>
        /// The HTTP header collection enumerator.
        /// </returns>
        public IEnumerator GetEnumerator()
        {
            // The non-generic enumerator yields the same values in the same order, typed as
            // object.
            return this.headers.Values.GetEnumerator();
        }
    }
}
