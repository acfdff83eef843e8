/*
 * Validates a sign-out: wa must be a sign-out action; wtrealm may be left out, but when given it
 * must name a client, and a wreply must be one of that client's post-logout redirect URIs.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Protocols.WsFederation;
using Cydetra.WsFederation.Models;
using Cydetra.WsFederation.Stores;

namespace Cydetra.WsFederation.Validation;

/// <summary>
/// Default WS-Federation sign-out request validator
/// </summary>
public class WsFederationSignOutRequestValidator : IWsFederationSignOutRequestValidator
{
    private readonly IWsFederationClientStore clientStore;

    /// <summary>
    /// Initializes a new instance of the <see cref="WsFederationSignOutRequestValidator"/> class.
    /// </summary>
    public WsFederationSignOutRequestValidator(IWsFederationClientStore clientStore)
    {
        this.clientStore = clientStore;
    }

    /// <summary>
    /// Validates the sign-out request that the URI carries.
    /// </summary>
    public async Task<WsFederationValidationResult> Validate(Uri requestUri, ClaimsPrincipal user = null)
    {
        var message = WsFederationMessage.FromUri(requestUri);
        if (!message.IsSignOutMessage)
        {
            return Invalid("wa must be " + WsFederationConstants.WsFederationActions.SignOut);
        }

        WsFederationClient client = null;
        if (!string.IsNullOrWhiteSpace(message.Wtrealm))
        {
            client = await this.clientStore.FindClientById(message.Wtrealm);
            if (client == null)
            {
                return Invalid("No client for realm " + message.Wtrealm);
            }
        }

        if (!string.IsNullOrWhiteSpace(message.Wreply) && client?.PostLogoutRedirectUris.Contains(message.Wreply, StringComparer.Ordinal) != true)
        {
            return Invalid("wreply " + message.Wreply + " is not an allowed post-logout redirect URI");
        }

        return new WsFederationValidationResult
        {
            ValidatedRequest = new ValidatedWsFederationMessage { Message = message, Client = client, Subject = user }
        };
    }

    private static WsFederationValidationResult Invalid(string description)
    {
        return new WsFederationValidationResult { Error = "invalid_request", ErrorDescription = description };
    }
}
