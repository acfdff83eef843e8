using Cydetra.WsFederation.Endpoints.Results;
using Cydetra.WsFederation.Validation;
using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;

namespace Cydetra.WsFederation.Generators;

/// <summary>
/// Generates a user interaction service url
/// </summary>
public interface IWsFederationSignInInteractionGenerator
{
    /// <summary>
    /// Processes the interaction when a prompt is required (e.g. login, consent, select account).
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The result of the processing.</returns>
    Task<WsFederationInteractionResponse> ProcessInteraction(ValidatedWsFederationMessage request);

    /// <summary>
    /// Handles a custom interaction.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <param name="httpContext">The httpContext.</param>
    /// <returns>The result of the handling.</returns>
    Task<WsFederationCustomInteractionResult> HandleCustomInteraction(ValidatedWsFederationMessage request, HttpContext httpContext);
}
