/*
 * Contract for deriving a Uri from an original one by the current theme or language.
 */
using System;

namespace Client.Configuration.ConnectedServices
{
    public interface IConnectedServicesUrlAppender
    {
        Uri AppendWithCurrentTheme(Uri originalUri);

        Uri AppendWithCurrentLanguage(Uri originalUri);
    }
}
