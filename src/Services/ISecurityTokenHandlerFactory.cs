using Microsoft.IdentityModel.Tokens;

namespace Cydetra.WsFederation.Services;

/// <summary>
/// Factory that provides instances of security token handlers
/// </summary>
public interface ISecurityTokenHandlerFactory
{
    /// <summary>
    /// Creates a security token handler for the specified token type.
    /// </summary>
    /// <param name="tokenType">The token type</param>
    /// <returns>A security token handler</returns>
    SecurityTokenHandler CreateHandler(string tokenType);
}
