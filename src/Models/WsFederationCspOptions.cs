namespace Cydetra.WsFederation.Models;

/// <summary>
/// Options for the WS-Fed CSP helper.
/// </summary>
public class WsFederationCspOptions
{
    /// <summary>
    /// Gets or sets the CSP level. Defaults to Level 2.
    /// </summary>
    /// <value>
    /// The level.
    /// </value>
    public WsFederationCspLevel Level { get; set; } = WsFederationCspLevel.Two;

    /// <summary>
    /// Gets or sets a value indicating whether [add deprecated header].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [add deprecated header]; otherwise, <c>false</c>.
    /// </value>
    public bool AddDeprecatedHeader { get; set; } = true;
}
