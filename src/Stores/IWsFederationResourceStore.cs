using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydetra.WsFederation.Stores;

/// <summary>
/// Defines store for account related resources
/// </summary>
public interface IWsFederationResourceStore
{
    /// <summary>
    /// Gets a Requested claim types
    /// </summary>
    /// <param name="scopes">The scopes</param>
    /// <returns>Requested claim types</returns>
    Task<IList<string>> GetRequestedClaimTypes(IEnumerable<string> scopes);
}
