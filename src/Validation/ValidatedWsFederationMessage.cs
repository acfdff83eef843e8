using System.Security.Claims;
using Microsoft.IdentityModel.Protocols.WsFederation;
using Cydetra.WsFederation.Models;

namespace Cydetra.WsFederation.Validation;

/// <summary>
/// Models a WS-Federation request that has passed validation
/// </summary>
public class ValidatedWsFederationMessage
{
    /// <summary>
    /// Gets or sets the WS-Federation message.
    /// </summary>
    public WsFederationMessage Message { get; set; }

    /// <summary>
    /// Gets or sets the client named by the realm.
    /// </summary>
    public WsFederationClient Client { get; set; }

    /// <summary>
    /// Gets or sets the relying party of the realm; null when none is configured.
    /// </summary>
    public RelyingParty RelyingParty { get; set; }

    /// <summary>
    /// Gets or sets the user.
    /// </summary>
    public ClaimsPrincipal Subject { get; set; }
}
