using Cydetra.WsFederation.Endpoints;
using Microsoft.AspNetCore.Http;

namespace Cydetra.WsFederation.Hosting;

/// <summary>
/// Models a WS-Federation endpoint router
/// </summary>
public interface IWsFederationEndpointRouter
{
    /// <summary>
    /// Finds the matching endpoint handler for the given HTTP request
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    IWsFederationEndpointHandler Find(HttpContext context);
}
