/*
 * Completion arguments for an asynchronous preset-name request; the name list, error, cancel flag
 * and user state go unchanged to the generic base.
 */
using System;
using System.Collections.Generic;

namespace Telvonex.Net.Vapix.Ptz
{
    public class GetPresetNamesCompletedEventArgs : AsyncCompletedEventArgs<IList<string>>
    {
        public GetPresetNamesCompletedEventArgs(IList<string> names, Exception error, bool canceled, object userState)
            : base(names, error, canceled, userState)
        {
        }
    }
}
