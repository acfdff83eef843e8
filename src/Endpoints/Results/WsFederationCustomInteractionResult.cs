namespace Cydetra.WsFederation.Endpoints.Results;

/// <summary>
/// The host's answer to a custom interaction: a redirect to the URL that the host gives
/// </summary>
public class WsFederationCustomInteractionResult : WsFederationRedirectResult
{
    /// <summary>
    /// Initializes a new instance of the <see cref="WsFederationCustomInteractionResult"/> class.
    /// </summary>
    /// <param name="url">The URL of the custom interaction.</param>
    public WsFederationCustomInteractionResult(string url) : base(url)
    {
    }
}
