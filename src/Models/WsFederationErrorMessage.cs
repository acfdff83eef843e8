namespace Cydetra.WsFederation.Models;

/// <summary>
/// WS-Fed error message returned in the browser
/// </summary>
public class WsFederationErrorMessage
{
    /// <summary>
    /// Gets or sets the ws-fed error returned in the browser.
    /// </summary>
    /// <value>
    /// The error.
    /// </value>
    public string Error { get; set; }

    /// <summary>
    /// Gets or sets the ws-fed error description returned in the browser.
    /// </summary>
    /// <value>
    /// The error description.
    /// </value>
    public string ErrorDescription { get; set; }

    /// <summary>
    /// Gets or sets the id of the current request.
    /// </summary>
    /// <value>
    /// The request identifier.
    /// </value>
    public string RequestId { get; set; }
}
