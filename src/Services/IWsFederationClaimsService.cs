using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;
using Cydetra.WsFederation.Models;

namespace Cydetra.WsFederation.Services;

/// <summary>
/// Service to manage the process of including claims
/// </summary>
public interface IWsFederationClaimsService
{
    /// <summary>
    /// Returns claims for an user principal, called by the authorize endpoint
    /// </summary>
    /// <param name="subject">The subject.</param>
    /// <param name="client">The client.</param>
    /// <returns></returns>
    Task<IList<Claim>> GetUserClaims(ClaimsPrincipal subject, WsFederationClient client);

    /// <summary>
    /// Maps an enumerable of claims
    /// </summary>
    /// <param name="claimsMapping"></param>
    /// <param name="claims"></param>
    /// <returns></returns>
    IEnumerable<Claim> MapToWsFederationClaims(IDictionary<string, string> claimsMapping, IEnumerable<Claim> claims);
}
