/*
 * Default exception handler that never claims an exception, so the middleware always falls back to
 * its own status-code response.
 */
using System;
using Microsoft.AspNetCore.Http;

namespace Cydetra.WsFederation.Hosting;

/// <summary>
/// Null IWsFederationMiddlewareExceptionHandler that does not handle the exception
/// </summary>
public class NullWsFederationMiddlewareExceptionHandler : IWsFederationMiddlewareExceptionHandler
{
    /// <summary>
    /// Handle the WS-Federation middleware exception.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="wsFederationException">The exception from the WS-Federation middleware.</param>
    /// <returns>
    /// true if the error should NOT be further handled by the WS-Federation middleware; otherwise false
    /// </returns>
    public bool Handle(HttpContext context, Exception wsFederationException)
    {
        // Returning true here would stop the middleware from writing any response for the
        // exception.
        return false;
    }
}
