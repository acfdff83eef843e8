/*
 * Validates a sign-in: wa must be wsignin1.0, wtrealm must name a wsfed client, and wreply must be
 * one of the client's redirect URIs. A missing wreply is set to the client's first redirect URI,
 * in the message itself, so the response goes there.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Protocols.WsFederation;
using Cydetra.WsFederation.Stores;

namespace Cydetra.WsFederation.Validation;

/// <summary>
/// Default WS-Federation sign-in request validator
/// </summary>
public class WsFederationSignInRequestValidator : IWsFederationSignInRequestValidator
{
    private readonly IWsFederationClientStore clientStore;
    private readonly IRelyingPartyStore relyingPartyStore;

    /// <summary>
    /// Initializes a new instance of the <see cref="WsFederationSignInRequestValidator"/> class.
    /// </summary>
    public WsFederationSignInRequestValidator(IWsFederationClientStore clientStore, IRelyingPartyStore relyingPartyStore)
    {
        this.clientStore = clientStore;
        this.relyingPartyStore = relyingPartyStore;
    }

    /// <summary>
    /// Validates the sign-in request that the URI carries.
    /// </summary>
    public async Task<WsFederationValidationResult> Validate(Uri requestUri, ClaimsPrincipal user = null)
    {
        var message = WsFederationMessage.FromUri(requestUri);
        if (!message.IsSignInMessage)
        {
            return Invalid("wa must be " + WsFederationConstants.WsFederationActions.SignIn);
        }

        if (string.IsNullOrWhiteSpace(message.Wtrealm))
        {
            return Invalid("Missing wtrealm");
        }

        var client = await this.clientStore.FindClientById(message.Wtrealm);
        if (client == null)
        {
            return Invalid("No client for realm " + message.Wtrealm);
        }

        if (client.ProtocolType != "wsfed")
        {
            return Invalid("Client " + client.ClientId + " is not a WS-Federation client");
        }

        if (string.IsNullOrWhiteSpace(message.Wreply))
        {
            message.Wreply = client.RedirectUris.FirstOrDefault();
        }
        else if (!client.RedirectUris.Contains(message.Wreply, StringComparer.Ordinal))
        {
            return Invalid("wreply " + message.Wreply + " is not allowed for client " + client.ClientId);
        }

        return new WsFederationValidationResult
        {
            ValidatedRequest = new ValidatedWsFederationMessage
            {
                Message = message,
                Client = client,
                RelyingParty = await this.relyingPartyStore.FindRelyingPartyByRealm(message.Wtrealm),
                Subject = user
            }
        };
    }

    private static WsFederationValidationResult Invalid(string description)
    {
        return new WsFederationValidationResult { Error = "invalid_request", ErrorDescription = description };
    }
}
