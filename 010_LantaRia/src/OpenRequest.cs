/*
 * Holds the source string, completion callback and user state for one open request. The
 * constructor sets all three fields, and each property reads or replaces its field without any
 * checks.
 */
using System;

namespace LantaRia
{
    internal class OpenRequest
    {
        private string source;
        private AsyncCallback callback;
        private object userState;

        public string Source
        {
            get { return source; }
            set { source = value; }
        }

        public AsyncCallback Callback
        {
            get { return callback; }
            set { callback = value; }
        }

        public object UserState
        {
            get { return userState; }
            set { userState = value; }
        }

        public OpenRequest(string source, AsyncCallback callback, object userState)
        {
            this.source = source;
            this.callback = callback;
            this.userState = userState;
        }
    }
}
