/*
 * Makes the name identifier claim of a token. The requested format wins over the default one; the
 * email address format takes the user's email claim, the transient format a fresh random value,
 * and any other format the subject id. The format goes on the claim's SAML format property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Tokens.Saml2;

namespace Cydetra.WsFederation.Generators;

/// <summary>
/// Default name identifier generator
/// </summary>
public class WsFederationNameIdGenerator : IWsFederationNameIdGenerator
{
    /// <summary>
    /// Generates the name identifier claim.
    /// </summary>
    public Task<Claim> GenerateNameId(string subjectId, IList<Claim> userClaims, string defaultFormat, string requestedFormat = default)
    {
        var format = string.IsNullOrWhiteSpace(requestedFormat) ? defaultFormat : requestedFormat;
        var value = format switch
        {
            Saml2Constants.NameIdentifierFormats.EmailAddressString => userClaims.FirstOrDefault(c => c.Type == "email")?.Value,
            Saml2Constants.NameIdentifierFormats.TransientString => Guid.NewGuid().ToString("N"),
            _ => subjectId
        };

        var nameId = new Claim(ClaimTypes.NameIdentifier, value);
        nameId.Properties[ClaimProperties.SamlNameIdentifierFormat] = format;
        return Task.FromResult(nameId);
    }
}
