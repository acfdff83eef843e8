using System;
using Cydetra.WsFederation.Configuration;

namespace Cydetra.WsFederation.Hosting;

/// <summary>
/// Models the mapping from a WS-Federation endpoint name to its intended handler.
/// </summary>
public class WsFederationEndpointMapping
{
    /// <summary>
    /// Gets or sets the endpoint.
    /// </summary>
    public WsFederationEndpointName Endpoint { get; set; }

    /// <summary>
    /// Gets or sets the handler for this endpoint.
    /// </summary>
    public Type Handler { get; set; }
}
