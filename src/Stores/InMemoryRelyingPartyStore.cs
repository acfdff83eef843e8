using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cydetra.WsFederation.Models;

namespace Cydetra.WsFederation.Stores;

/// <summary>
/// Relying party store over the relying parties registered in memory
/// </summary>
public class InMemoryRelyingPartyStore : IRelyingPartyStore
{
    private readonly IEnumerable<RelyingParty> relyingParties;

    /// <summary>
    /// Initializes a new instance of the <see cref="InMemoryRelyingPartyStore"/> class.
    /// </summary>
    public InMemoryRelyingPartyStore(IEnumerable<RelyingParty> relyingParties)
    {
        this.relyingParties = relyingParties;
    }

    /// <summary>
    /// Finds the relying party whose realm equals the given one (ordinal), else null.
    /// </summary>
    public Task<RelyingParty> FindRelyingPartyByRealm(string realm)
    {
        return Task.FromResult(this.relyingParties.FirstOrDefault(rp => string.Equals(rp.Realm, realm, StringComparison.Ordinal)));
    }
}
