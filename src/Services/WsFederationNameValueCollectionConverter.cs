/*
 * Turns a dictionary of multi-valued query entries into a NameValueCollection that holds one value
 * per key.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.Extensions.Primitives;

namespace Cydetra.WsFederation.Services;

/// <summary>
/// Converts string valued dictionary to name value collection
/// </summary>
public class WsFederationNameValueCollectionConverter : IWsFederationNameValueCollectionConverter
{
    /// <summary>
    /// Converts the specified collection.
    /// </summary>
    /// <param name="collection">The collection.</param>
    /// <returns></returns>
    public NameValueCollection Convert(IDictionary<string, StringValues> collection)
    {
        if (collection == null)
        {
            return null;
        }

        NameValueCollection nvc = new NameValueCollection();
        foreach (var entry in collection)
        {
            // Only the first value is kept, so a key holding values 1 and 2 yields 1. An entry
            // with no values makes First throw InvalidOperationException.
            nvc.Add(entry.Key, entry.Value.First());
        }

        return nvc;
    }
}
