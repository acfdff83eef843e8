using System.Security.Claims;
using System.Threading.Tasks;

namespace Cydetra.WsFederation.Services;

/// <summary>
/// Service to manage the logged on user session
/// </summary>
public interface IWsFederationUserSessionService
{
    /// <summary>
    /// Return the current logged on user
    /// </summary>
    /// <returns>Claim principal</returns>
    public Task<ClaimsPrincipal> GetUser();

    /// <summary>
    /// Adds the relying party to the list of relying parties in the user session.
    /// </summary>
    /// <param name="serviceProviderId">The service provider ID</param>
    public Task AddRelyingParty(string serviceProviderId);
}
