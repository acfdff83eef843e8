/*
 * Writes the page that posts the sign-in response to the relying party. The page is not cached,
 * and its CSP allows no source but its own inline script: by the script's SHA-256 hash at level
 * Two, by 'unsafe-inline' at level One.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Cydetra.WsFederation.Models;

namespace Cydetra.WsFederation.Endpoints.Results;

internal class WsFederationSignInResult : IWsFederationEndpointResult
{
    private readonly string _html;
    private readonly WsFederationCspOptions _cspOptions;

    public WsFederationSignInResult(string html, WsFederationCspOptions cspOptions)
    {
        _html = html;
        _cspOptions = cspOptions;
    }

    public async Task Execute(HttpContext context)
    {
        var scriptSource = "'unsafe-inline'";
        if (_cspOptions.Level == WsFederationCspLevel.Two)
        {
            var script = Regex.Match(_html, "<script>(.*?)</script>", RegexOptions.Singleline).Groups[1].Value;
            scriptSource = "'sha256-" + Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(script))) + "'";
        }

        var csp = "default-src 'none'; script-src " + scriptSource;
        context.Response.Headers.CacheControl = "no-store";
        context.Response.Headers.ContentSecurityPolicy = csp;
        if (_cspOptions.AddDeprecatedHeader)
        {
            context.Response.Headers["X-Content-Security-Policy"] = csp;
        }

        context.Response.ContentType = "text/html; charset=UTF-8";
        await context.Response.WriteAsync(_html);
    }
}
