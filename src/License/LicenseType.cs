namespace Cydetra.WsFederation.License;

/// <summary>
/// Indicates what type of license it is.
/// </summary>
public enum LicenseType
{
    /// <summary>
    /// This license has not been set up.
    /// </summary>
    None = 0,

    /// <summary>
    /// This license is a production license.
    /// </summary>
    Production,

    /// <summary>
    /// This license is a non production license.
    /// </summary>
    NonProduction,

    /// <summary>
    /// This license is a Demo license.
    /// </summary>
    Demo,
}
