using Cydetra.WsFederation.Endpoints.Results;
using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;

namespace Cydetra.WsFederation.Endpoints;

/// <summary>
/// Interface for the WS-Federation endpoints
/// </summary>
public interface IWsFederationEndpointHandler
{
    /// <summary>
    /// Processes the HTTP request
    /// </summary>
    /// <returns></returns>
    Task<IWsFederationEndpointResult> Process(HttpContext context);
}
