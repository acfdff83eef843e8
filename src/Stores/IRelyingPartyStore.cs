using System.Threading.Tasks;
using Cydetra.WsFederation.Models;

namespace Cydetra.WsFederation.Stores;

/// <summary>
/// Interface to model relying party store
/// </summary>
public interface IRelyingPartyStore
{
    /// <summary>
    /// Finds the relying party based on the realm.
    /// </summary>
    /// <param name="realm">The realm ID.</param>
    /// <returns>The matching relying party.</returns>
    Task<RelyingParty> FindRelyingPartyByRealm(string realm);
}
