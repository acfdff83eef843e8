/*
 * Resolves the claims a relying party receives for a user and renames them to WS-Federation claim
 * types. GetUserClaims first asks the resource store which claim types the client's allowed scopes
 * request. It then hands the subject, those types and the client to a subclass's GetIssuedClaims,
 * which decides what is issued. MapToWsFederationClaims is a separate step that keeps only the
 * claims that have an entry in a type mapping.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Cydetra.WsFederation.Models;
using Cydetra.WsFederation.Stores;

namespace Cydetra.WsFederation.Services;

/// <summary>
/// Base class for WS-Federation claim service
/// </summary>
/// <seealso cref="IWsFederationClaimsService" />
public abstract class WsFederationBaseClaimsService : IWsFederationClaimsService
{
    private readonly IWsFederationResourceStore resourceStore;
    private readonly ILogger<IWsFederationClaimsService> logger;

    /// <summary>
    /// Returns claims issued for a given user and client.
    /// </summary>
    protected abstract Task<IList<Claim>> GetIssuedClaims(ClaimsPrincipal subject, IEnumerable<string> requestedClaimTypes, WsFederationClient client);

    /// <summary>
    /// Initializes a new instance of the <see cref="WsFederationBaseClaimsService"/> class.
    /// </summary>
    /// <param name="resourceStore">The resource store.</param>
    /// <param name="logger">The logger.</param>
    /// <exception cref="ArgumentNullException">resourceStore or logger</exception>
    protected WsFederationBaseClaimsService(
        IWsFederationResourceStore resourceStore,
        ILogger<IWsFederationClaimsService> logger)
    {
        this.resourceStore = resourceStore ?? throw new ArgumentNullException(nameof(resourceStore));
        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    /// <summary>
    /// Return the claims for the given principal
    /// </summary>
    /// <param name="subject">The subject.</param>
    /// <param name="client">The client.</param>
    /// <returns>The claims transformed to WS-Federation claim types</returns>
    /// <exception cref="ArgumentNullException">subject or client is null</exception>
    public async Task<IList<Claim>> GetUserClaims(ClaimsPrincipal subject, WsFederationClient client)
    {
        if (subject == null) throw new ArgumentNullException(nameof(subject));
        if (client == null) throw new ArgumentNullException(nameof(client));

        // The client's allowed scopes drive the lookup, and which claim types come back depends on
        // the store's implementation; an empty scope set is passed through as is.
        var requestedClaimTypes = await resourceStore.GetRequestedClaimTypes(client.AllowedScopes);

        return await GetIssuedClaims(subject, requestedClaimTypes, client);
    }

    /// <summary>
    /// Maps claims to WS-Federation claim types using the given mapping.
    /// </summary>
    public IEnumerable<Claim> MapToWsFederationClaims(IDictionary<string, string> claimsMapping, IEnumerable<Claim> claims)
    {
        if (claimsMapping == null) throw new ArgumentNullException(nameof(claimsMapping));
        if (claims == null) throw new ArgumentNullException(nameof(claims));

        var result = new List<Claim>();

        foreach (var claim in claims)
        {
            // Matching is by exact claim type under the dictionary's key comparer. Each source
            // claim is handled on its own, so two claims of one mapped type produce two output
            // claims.
            if (claimsMapping.ContainsKey(claim.Type))
            {
                // Only type and value carry over into the new claim; the source claim's issuer,
                // value type and properties are not copied. Example: a mapping of name to N, with
                // claims sub=42 and name=Ann, yields the single claim N=Ann.
                result.Add(new Claim(claimsMapping[claim.Type], claim.Value));
            }

            else
            {
                // Unmapped claims are dropped from the result, not passed through under their
                // original type; in the example, sub=42 is only logged.
                logger.LogInformation("No explicit claim type mapping for {claimType} configured. Skipping.", claim.Type);
            }
        }

        return result;
    }
}
