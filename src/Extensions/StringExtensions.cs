using System.Collections.Generic;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;

namespace Cydetra.WsFederation.Extensions;

internal static class StringExtensions
{
    public static string RemoveTrailingSlash(this string url)
    {
        return url != null && url.EndsWith('/') ? url[..^1] : url;
    }

    /// <summary>
    /// A local URL starts with a single slash, not with // or /\, or with ~/.
    /// </summary>
    public static bool IsLocalUrl(this string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return false;
        }

        if (url[0] == '/')
        {
            return url.Length == 1 || (url[1] != '/' && url[1] != '\\');
        }

        return url.StartsWith("~/");
    }

    /// <summary>
    /// Parses the part after the question mark; a URL without one gives an empty dictionary.
    /// </summary>
    public static Dictionary<string, StringValues> ReadQueryStringAsDictionary(this string url)
    {
        var index = url.IndexOf('?');
        return QueryHelpers.ParseQuery(index < 0 ? null : url[index..]);
    }
}
