using Cydetra.WsFederation.Models;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Cydetra.WsFederation.Stores;

/// <summary>
/// Models a store for WS-Federation logout messages.
/// </summary>
public interface IWsFederationIdentityServerLogoutMessageStore
{
    /// <summary>
    /// Stores a message
    /// </summary>
    /// <param name="client">The client.</param>
    /// <param name="user">The user.</param>
    /// <param name="postLogoutRedirectUri">The post logout redirect URI.</param>
    /// <returns></returns>
    Task<WsFederationLogoutMessageStoreResult> Store(WsFederationClient client, ClaimsPrincipal user,
        string postLogoutRedirectUri);
}
