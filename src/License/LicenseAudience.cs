namespace Cydetra.WsFederation.License;

/// <summary>
/// Indicates which audience the license is for.
/// </summary>
public enum LicenseAudience
{
    /// <summary>
    /// No valid license audience was specified.
    /// </summary>
    None,

    /// <summary>
    /// The license is for the Admin UI.
    /// </summary>
    AdminUI,

    /// <summary>
    /// The license is for the SAML 2.0 Protocol.
    /// </summary>
    SAML2P,

    /// <summary>
    /// The license is for the WS-Federation Protocol.
    /// </summary>
    WSFED,

    /// <summary>
    /// The license is for Dynamic Authentication.
    /// </summary>
    DynamicAuth,

    /// <summary>
    /// The license is for KeyManagement.
    /// </summary>
    KeyManagement,

    /// <summary>
    /// The license is for FIDO2.
    /// </summary>
    FIDO,

    /// <summary>
    /// The license is for Enforcer.
    /// </summary>
    Enforcer,

    /// <summary>
    /// The license is for SCIM.
    /// </summary>
    SCIM,

    /// <summary>
    /// The license is for Risk Based Authentication.
    /// </summary>
    RiskBasedAuthentication,

    /// <summary>
    /// The license is for Key Rotation.
    /// </summary>
    KeyRotation
}
