/*
 * Intercepts requests that the endpoint router maps to a WS-Federation endpoint and passes all
 * other requests to the next middleware. For a matched request it logs the endpoint and makes sure
 * the licence has been verified within the cache window. It then runs the endpoint handler and
 * executes whatever result it returns. Any exception from routing, licensing or the handler goes
 * first to the pluggable exception handler. If that handler declines, the exception becomes a
 * status code with a plain text body.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Cydetra.WsFederation.Configuration;
using Cydetra.WsFederation.Exceptions;
using Cydetra.WsFederation.License;
using Cydetra.WsFederation.Logging;

namespace Cydetra.WsFederation.Hosting;

internal class IdentityServerWsFederationMiddleware
{
    /// <summary>
    /// Lookup uses the exception's exact runtime type, so subclasses of these types get the 500
    /// response.
    /// </summary>
    private static readonly Dictionary<Type, HttpStatusCode> ExceptionToStatusCodeMap = new()
    {
        { typeof(WsFederationUnknownMessageTypeException), HttpStatusCode.BadRequest },
        { typeof(WsFederationUnknownTokenTypeException), HttpStatusCode.BadRequest },
        { typeof(WsFederationUnSupportedHttpVerbException), HttpStatusCode.MethodNotAllowed },
        { typeof(LicenseExpiredException), HttpStatusCode.PaymentRequired }
    };
    private RequestDelegate _next;
    private IWsFederationMiddlewareExceptionHandler _wsFederationMiddlewareExceptionHandler;

    private readonly ILogger logger;

    public IdentityServerWsFederationMiddleware(RequestDelegate next, IWsFederationMiddlewareExceptionHandler wsFederationMiddlewareExceptionHandler, ILogger<IdentityServerWsFederationMiddleware> logger)
    {
        _next = next;
        _wsFederationMiddlewareExceptionHandler = wsFederationMiddlewareExceptionHandler;
        this.logger = logger;
    }

    public async Task Invoke(HttpContext context, IWsFederationEndpointRouter router, IMemoryCache cache, WsFederationOptions options)
    {
        try
        {
            var endpoint = router.Find(context);
            if (endpoint != null)
            {
                await this.ProcesssWSFedRequest(context, cache, options, endpoint);
                return;
            }
        }
        catch (Exception ex)
        {
            // A handler returning true has taken over the response; false leaves it to
            // HandleException.
            if (!_wsFederationMiddlewareExceptionHandler.Handle(context, ex))
            {
                await this.HandleException(context, ex);
            }

            return;
        }

        // This is reached only when no endpoint matched. Exceptions from later middleware are
        // outside the try block and are not handled here.
        await _next(context);
    }

    private async Task ProcesssWSFedRequest(HttpContext context, IMemoryCache cache, WsFederationOptions options, Endpoints.IWsFederationEndpointHandler endpoint)
    {
        this.logger.LogInformation("Invoking IdentityServer endpoint: {endpointType} for {url}", endpoint.GetType().FullName, context.Request.Path.ToString());

        // The licence check runs before the handler, so a failed check stops the request before
        // any WS-Federation work is done.
        UpdateCache(cache, options);

        var result = await endpoint.Process(context);
        // A handler may return null, in which case nothing more is written.
        if (result != null)
        {
            this.logger.LogTrace("Invoking result: {type}", result.GetType().FullName);
            await result.Execute(context);
        }
    }

    private static void UpdateCache(IMemoryCache cache, WsFederationOptions options)
    {
        // A cached true flag under the fixed key skips verification. The entry lasts 12 hours,
        // after which the next WS-Federation request verifies again.
        if (cache.TryGetValue("6a1e99c6093a4d77990713f67feb6881", out bool maintenanceCompleted) && maintenanceCompleted)
        {
            return;
        }

        LicensingService.VerifyLicenseKey(options.Licensee, options.LicenseKey);
        // The flag is set only after verification returns, so a failing check is retried on every
        // request. NeverRemove keeps the entry from being evicted under memory pressure, while the
        // absolute expiration still ends it.
        cache.Set("6a1e99c6093a4d77990713f67feb6881", true, new MemoryCacheEntryOptions().SetAbsoluteExpiration(TimeSpan.FromHours(12)).SetPriority(CacheItemPriority.NeverRemove));
    }

    private async Task HandleException(HttpContext context, Exception wsFedError)
    {
        if (ExceptionToStatusCodeMap.TryGetValue(wsFedError.GetType(), out var httpStatusCode))
        {
            context.Response.StatusCode = (int)httpStatusCode;
            await context.Response.WriteAsync(wsFedError.Message);
        }
        else
        {
            // Unmapped types, including InvalidLicenseException from a missing licensee or key,
            // get a generic message, so exception details are not written to the response. The
            // full exception goes to the critical log.
            context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
            await context.Response.WriteAsync("WS-Federation endpoint failed for unknown reason");

            this.logger.LogCritical("Unhandled exception: {exception}", wsFedError.ToString());
        }
    }
}
