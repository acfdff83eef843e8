using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Cydetra.WsFederation.Endpoints.Results;

/// <summary>
/// Redirects the browser to a URL
/// </summary>
public class WsFederationRedirectResult : IWsFederationEndpointResult
{
    /// <summary>
    /// Gets the URL to redirect to.
    /// </summary>
    public string Url { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="WsFederationRedirectResult"/> class.
    /// </summary>
    /// <param name="url">The URL to redirect to.</param>
    public WsFederationRedirectResult(string url)
    {
        Url = url;
    }

    /// <summary>
    /// Executes the result.
    /// </summary>
    public Task Execute(HttpContext context)
    {
        context.Response.Redirect(Url);
        return Task.CompletedTask;
    }
}
