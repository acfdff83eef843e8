namespace Cydetra.WsFederation.Models;

/// <summary>
/// The level of CSP.
/// </summary>
public enum WsFederationCspLevel
{
    /// <summary>
    /// CSP 1
    /// </summary>
    One,

    /// <summary>
    /// CSP 2
    /// </summary>
    Two,
}
