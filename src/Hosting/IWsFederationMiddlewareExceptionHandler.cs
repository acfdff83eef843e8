using Microsoft.AspNetCore.Http;
using System;

namespace Cydetra.WsFederation.Hosting;

/// <summary>
/// Handles exceptions in the WS-Federation middleware.
/// </summary>
public interface IWsFederationMiddlewareExceptionHandler
{
    /// <summary>
    /// Handles a middleware exception
    /// </summary>
    /// <param name="context">The HTTP context</param>
    /// <param name="wsFederationException">The wsFederation exception.</param>
    /// <returns>A boolean indicating whether the default behaviour should continue</returns>
    bool Handle(HttpContext context, Exception wsFederationException);
}
