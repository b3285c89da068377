/*
 * Describes a request with a settable URI, a flag reporting whether that URI changed, and headers
 * that can be added or read by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Telvonex.Core;

namespace Client.Common.UI.Controls.Web
{
    public interface IWebRequest
    {
        Uri Uri { get; set; }

        bool HasUriChanged { get; }

        IEnumerable Headers { get; }

        void AddHeader(string header, string value);

        string GetHeader(string header);
    }
}
