/*
 * Holds one cookie; attributes other than Name and Value default to null.
 */
using System;

namespace Client.Common.UI.Controls.Web
{
    public record Cookie(string Name, string Value, string? Domain = null, string? Path = null, DateTime? Expires = null, string? SameSite = null);
}
