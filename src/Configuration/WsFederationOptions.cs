/*
 * Settings of the WS-Federation plug-in: the licence, the endpoint path, the CSP of the sign-in
 * page, and the defaults used where a relying party leaves its own value null.
 */
using System.Collections.Generic;
using System.Security.Claims;
using Microsoft.IdentityModel.Tokens;
using Microsoft.IdentityModel.Tokens.Saml2;
using Cydetra.WsFederation.Models;

namespace Cydetra.WsFederation.Configuration;

/// <summary>
/// Models the options of the WS-Federation plug-in
/// </summary>
public class WsFederationOptions
{
    /// <summary>
    /// Gets or sets the licensee.
    /// </summary>
    public string Licensee { get; set; }

    /// <summary>
    /// Gets or sets the licence key.
    /// </summary>
    public string LicenseKey { get; set; }

    /// <summary>
    /// Gets or sets the path of the WS-Federation endpoint. Defaults to /wsfed.
    /// </summary>
    public string WsFederationEndpoint { get; set; } = "/wsfed";

    /// <summary>
    /// Gets or sets the CSP options of the sign-in page.
    /// </summary>
    public WsFederationCspOptions CspOptions { get; set; } = new WsFederationCspOptions();

    /// <summary>
    /// Gets or sets the token type used when the relying party sets none. Defaults to SAML 2.0.
    /// </summary>
    public string DefaultTokenType { get; set; } = Saml2Constants.Namespace;

    /// <summary>
    /// Gets or sets the signature algorithm used when the relying party sets none.
    /// </summary>
    public string DefaultSignatureAlgorithm { get; set; } = SecurityAlgorithms.RsaSha256Signature;

    /// <summary>
    /// Gets or sets the digest algorithm used when the relying party sets none.
    /// </summary>
    public string DefaultDigestAlgorithm { get; set; } = SecurityAlgorithms.Sha256Digest;

    /// <summary>
    /// Gets or sets the SAML name identifier format used when the relying party sets none.
    /// </summary>
    public string DefaultSamlNameIdentifierFormat { get; set; } = Saml2Constants.NameIdentifierFormats.UnspecifiedString;

    /// <summary>
    /// Gets or sets the mapping of OIDC claim types to WS-Federation claim types used when the
    /// relying party sets none. The sub claim is not mapped: it becomes the name identifier.
    /// </summary>
    public IDictionary<string, string> DefaultClaimMapping { get; set; } = new Dictionary<string, string>
    {
        { "name", ClaimTypes.Name },
        { "email", ClaimTypes.Email },
        { "given_name", ClaimTypes.GivenName },
        { "family_name", ClaimTypes.Surname },
        { "role", ClaimTypes.Role }
    };
}
