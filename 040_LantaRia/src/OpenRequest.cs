/*
 * Bundles a source string with the AsyncCallback and user state that an open operation reports
 * back to, in plain read-write properties with no validation.
 */
using log4net;
using System;
using System.Data.SqlClient;
using System.Security.Authentication;

namespace LantaRia
{
    class OpenRequest
    {
        private string _Source;
        private AsyncCallback _Callback;
        private object _UserState;

        public string Source
        {
            get
            {
                return _Source;
            }
            set
            {
                _Source = value;
            }
        }

        public AsyncCallback Callback
        {
            get
            {
                return _Callback;
            }
            set
            {
                _Callback = value;
            }
        }

        public object UserState
        {
            get
            {
                return _UserState;
            }
            set
            {
                _UserState = value;
            }
        }

        /// <summary>
        /// Stores all three values as given, including nulls; each can be replaced later through
        /// its property.
        /// </summary>
        public OpenRequest(string source, AsyncCallback callback, object userState)
        {
            this._Source = source;
            this._Callback = callback;
            this._UserState = userState;
        }
    }
}
