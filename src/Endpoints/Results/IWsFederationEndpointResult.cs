using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;

namespace Cydetra.WsFederation.Endpoints.Results;

/// <summary>
/// Result for the WS-Federation endpoints
/// </summary>
public interface IWsFederationEndpointResult
{
    /// <summary>
    /// Executes the result.
    /// </summary>
    Task Execute(HttpContext context);
}
