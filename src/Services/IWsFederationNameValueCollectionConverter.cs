using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.Extensions.Primitives;

namespace Cydetra.WsFederation.Services;

/// <summary>
/// Service to convert form values into a name value collection.
/// </summary>
public interface IWsFederationNameValueCollectionConverter
{
    /// <summary>
    /// Converts the specified collection.
    /// </summary>
    /// <param name="collection">The collection.</param>
    /// <returns></returns>
    NameValueCollection Convert(IDictionary<string, StringValues> collection);
}
