using System.Collections.Generic;

namespace Cydetra.WsFederation.Models;

/// <summary>
/// Models a WS-Federation relying party
/// </summary>
public class RelyingParty
{
    /// <summary>
    /// Realm or Audience URI
    /// </summary>
    public string Realm { get; set; }

    /// <summary>
    /// SAML2 Token Type URN
    /// </summary>
    public string TokenType { get; set; }

    /// <summary>
    /// Signature algorithm to use for signing
    /// </summary>
    public string SignatureAlgorithm { get; set; }

    /// <summary>
    /// Digest algorithm to use for signing
    /// </summary>
    public string DigestAlgorithm { get; set; }

    /// <summary>
    /// SAML2 Name ID Format URI
    /// </summary>
    public string? SamlNameIdentifierFormat { get; set; }

    /// <summary>
    /// Claim Mapping of OIDC claim types to SAML2 URNs
    /// </summary>
    public Dictionary<string, string>? ClaimMapping { get; set; }
}
