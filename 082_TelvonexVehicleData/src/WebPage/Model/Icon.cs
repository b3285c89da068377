/*
 * Positional record for an icon; UseDefault is true unless set.
 */
using Telvonex.Vehicle.Data.Common.Model;
using Newtonsoft.Json; 


namespace Telvonex.Vehicle.Data.WebPage.Model;

internal record Icon(string? SvgData = null, string? PlaceHolderColor = null, bool UseDefault = true);
