/*
 * Matches the request path, without a trailing slash and in any case, to an endpoint name, then
 * resolves the handler type mapped to that name from the request's services. The mapping
 * registered last wins, so a host can replace a handler. Null where nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Cydetra.WsFederation.Endpoints;
using Cydetra.WsFederation.Extensions;

namespace Cydetra.WsFederation.Hosting;

internal class WsFederationEndpointRouter : IWsFederationEndpointRouter
{
    private readonly Dictionary<string, WsFederationEndpointName> _pathToNameMap;
    private readonly IEnumerable<WsFederationEndpointMapping> _mappings;
    private readonly ILogger _logger;

    public WsFederationEndpointRouter(Dictionary<string, WsFederationEndpointName> pathToNameMap, IEnumerable<WsFederationEndpointMapping> mappings, ILogger<WsFederationEndpointRouter> logger)
    {
        _pathToNameMap = pathToNameMap;
        _mappings = mappings;
        _logger = logger;
    }

    public IWsFederationEndpointHandler Find(HttpContext context)
    {
        var path = context.Request.Path.Value.RemoveTrailingSlash();
        foreach (var entry in _pathToNameMap)
        {
            if (string.Equals(entry.Key, path, StringComparison.OrdinalIgnoreCase))
            {
                var mapping = _mappings.LastOrDefault(m => m.Endpoint == entry.Value);
                if (mapping != null)
                {
                    _logger.LogDebug("Request path {path} matched to endpoint {endpoint}", path, entry.Value);
                    return (IWsFederationEndpointHandler)context.RequestServices.GetRequiredService(mapping.Handler);
                }
            }
        }

        return null;
    }
}
