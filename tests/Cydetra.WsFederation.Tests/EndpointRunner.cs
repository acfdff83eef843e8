/*
 * Runs the WS-Federation endpoint the way the middleware does once the licence check has passed,
 * without passing that check: the handler is resolved from the stand-in host's services and its
 * result executed on a request built here, with a signed-in user or none.
 */
using System;
using System.IO;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using Cydetra.WsFederation.Endpoints;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Cydetra.WsFederation.Tests;

internal static class EndpointRunner
{
    public const string Issuer = "https://idp.example.com";
    public const string Realm = "urn:example:relying-party";
    public const string Reply = "https://rp.example.com/signin-wsfed";

    public static ClaimsPrincipal User(params Claim[] claims) => new(new ClaimsIdentity(claims, "Cookies"));

    public static ClaimsPrincipal Alice => User(new Claim("sub", "alice"), new Claim("name", "Alice"), new Claim("email", "alice@example.com"));

    /// <summary>
    /// Sends the query on a GET, or as the form of a POST; returns the context and the body.
    /// </summary>
    public static async Task<(HttpContext Context, string Body)> Run(IServiceProvider hostServices, string query, ClaimsPrincipal user = null, string method = "GET")
    {
        using var scope = hostServices.CreateScope();
        var context = new DefaultHttpContext { RequestServices = scope.ServiceProvider, User = user ?? new ClaimsPrincipal(new ClaimsIdentity()) };
        context.Request.Method = method;
        context.Request.Scheme = "https";
        context.Request.Host = new HostString("idp.example.com");
        context.Request.Path = "/wsfed";
        if (method == "POST")
        {
            context.Request.ContentType = "application/x-www-form-urlencoded";
            context.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes(query));
        }
        else
        {
            context.Request.QueryString = new QueryString(query == "" ? "" : "?" + query);
        }

        context.Response.Body = new MemoryStream();
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = context;

        var result = await scope.ServiceProvider.GetRequiredService<WsFederationEndpoint>().Process(context);
        await result.Execute(context);
        return (context, Encoding.UTF8.GetString(((MemoryStream)context.Response.Body).ToArray()));
    }
}
