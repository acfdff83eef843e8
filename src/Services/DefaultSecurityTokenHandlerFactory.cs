using Microsoft.IdentityModel.Tokens;
using Microsoft.IdentityModel.Tokens.Saml;
using Microsoft.IdentityModel.Tokens.Saml2;
using Cydetra.WsFederation.Exceptions;

namespace Cydetra.WsFederation.Services;

/// <summary>
/// Creates the SAML 1.1 and SAML 2.0 token handlers
/// </summary>
public class DefaultSecurityTokenHandlerFactory : ISecurityTokenHandlerFactory
{
    /// <summary>
    /// Creates the handler for the SAML 1.1 or SAML 2.0 assertion URN.
    /// </summary>
    /// <exception cref="WsFederationUnknownTokenTypeException">Any other token type</exception>
    public SecurityTokenHandler CreateHandler(string tokenType)
    {
        return tokenType switch
        {
            SamlConstants.Namespace => new SamlSecurityTokenHandler(),
            Saml2Constants.Namespace => new Saml2SecurityTokenHandler(),
            _ => throw new WsFederationUnknownTokenTypeException("Unknown token type: " + tokenType)
        };
    }
}
