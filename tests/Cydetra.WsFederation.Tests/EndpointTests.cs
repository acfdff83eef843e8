/*
 * These tests call the WS-Federation endpoint handler through EndpointRunner.Run on the host that
 * WebApplicationFactory<Program> builds. Each test then reads the redirect Location, the page body
 * and headers, or what the endpoint stored in InMemoryMessageStore. A sign-in with no user goes to
 * the login page with a returnUrl. A sign-in or sign-out that fails validation stores an error and
 * redirects to the error page. A valid sign-out stores a LogoutMessage. Some tests build a derived
 * host with WithWebHostBuilder and ConfigureTestServices to swap the interaction generator or the
 * CSP options. All tests of the class share one host through IClassFixture.
 */
using System;
using System.Threading.Tasks;
using Cydetra.WsFederation.Endpoints.Results;
using Cydetra.WsFederation.Exceptions;
using Cydetra.WsFederation.Generators;
using Cydetra.WsFederation.Models;
using Cydetra.WsFederation.Services;
using Cydetra.WsFederation.Validation;
using IdentityServerHost;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using static Cydetra.WsFederation.Tests.EndpointRunner;

namespace Cydetra.WsFederation.Tests;

public class EndpointTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    /// <summary>
    /// A wsignin1.0 request for the configured realm with context ctx42 and no wreply, so any reply
    /// address seen later was supplied by the endpoint.
    /// </summary>
    private static readonly string SignIn = "wa=wsignin1.0&wtrealm=" + Uri.EscapeDataString(Realm) + "&wctx=ctx42";

    private static string Query(HttpContext context, string name) =>
        QueryHelpers.ParseQuery(new Uri("https://x" + context.Response.Headers.Location).Query)[name];

    [Fact]
    public async Task SignIn_WithoutUser_RedirectsToLoginWithAValidReturnUrl()
    {
        var (context, _) = await Run(factory.Services, SignIn);

        Assert.StartsWith("/account/login?returnUrl=", context.Response.Headers.Location.ToString());
        var returnUrl = Query(context, "returnUrl");
        // The request carried no wreply, yet the returnUrl has one equal to Reply.
        Assert.Contains("wreply=" + Uri.EscapeDataString(Reply), returnUrl);
        using var scope = factory.Services.CreateScope();
        // The returnUrl is also checked against the same parser the host registers, so a login
        // page using it would accept the redirect back.
        Assert.True(scope.ServiceProvider.GetRequiredService<WsFederationBaseReturnUrlParser>().IsValidReturnUrl(returnUrl));
    }

    [Fact]
    public async Task SignIn_PostedForm_IsReadAsTheQuery()
    {
        // The same text goes in a urlencoded POST body instead of the query string. Finding
        // wtrealm in the returnUrl shows the form values were carried over as a query.
        var (context, _) = await Run(factory.Services, SignIn, method: "POST");

        Assert.Contains("wtrealm=" + Uri.EscapeDataString(Realm), Query(context, "returnUrl"));
    }

    /// <summary>
    /// The three cases are an unknown realm, a sign-in wreply the client does not allow, and a
    /// sign-out wreply outside the post-logout URIs. Alice is signed in for all three, so the
    /// redirect comes from validation and not from a missing user.
    /// </summary>
    [Theory]
    [InlineData("wa=wsignin1.0&wtrealm=urn%3Aexample%3Aunknown", "No client for realm urn:example:unknown")]
    [InlineData("wa=wsignin1.0&wtrealm=urn%3Aexample%3Arelying-party&wreply=https%3A%2F%2Fevil.example.com", "wreply https://evil.example.com is not allowed for client urn:example:relying-party")]
    [InlineData("wa=wsignout1.0&wtrealm=urn%3Aexample%3Arelying-party&wreply=https%3A%2F%2Fevil.example.com", "wreply https://evil.example.com is not an allowed post-logout redirect URI")]
    public async Task InvalidRequest_RedirectsToTheErrorPageWithTheStoredError(string query, string description)
    {
        var (context, _) = await Run(factory.Services, query, Alice);

        Assert.StartsWith("/home/error?errorId=", context.Response.Headers.Location.ToString());
        // The errorId in the Location is the key of the stored WsFederationErrorMessage. Its
        // RequestId must equal the TraceIdentifier of the context that failed.
        var error = factory.Services.GetRequiredService<InMemoryMessageStore>().Find<WsFederationErrorMessage>(Query(context, "errorId"));
        Assert.Equal("invalid_request", error.Error);
        Assert.Equal(description, error.ErrorDescription);
        Assert.Equal(context.TraceIdentifier, error.RequestId);
    }

    [Fact]
    public async Task SignOut_StoresTheLogoutMessageAndRedirectsToTheLogoutPage()
    {
        var postLogoutUri = "https://rp.example.com/signout-callback-wsfed";
        var (context, _) = await Run(factory.Services, "wa=wsignout1.0&wtrealm=" + Uri.EscapeDataString(Realm) + "&wreply=" + Uri.EscapeDataString(postLogoutUri), Alice);

        Assert.StartsWith("/account/logout?logoutId=", context.Response.Headers.Location.ToString());
        var message = factory.Services.GetRequiredService<InMemoryMessageStore>().Find<LogoutMessage>(Query(context, "logoutId"));
        // The expected message holds the realm, the value of Alice's sub claim and the wreply
        // given as the post-logout URI.
        Assert.Equal(new LogoutMessage(Realm, "alice", postLogoutUri), message);
    }

    [Fact]
    public async Task UnknownActionAndUnsupportedVerb_Throw()
    {
        // Neither an unhandled wa value nor a PUT is turned into a redirect. Both exceptions
        // propagate out of Run.
        await Assert.ThrowsAsync<WsFederationUnknownMessageTypeException>(() => Run(factory.Services, "wa=wattr1.0"));
        await Assert.ThrowsAsync<WsFederationUnSupportedHttpVerbException>(() => Run(factory.Services, SignIn, method: "PUT"));
    }

    [Fact]
    public async Task SignIn_CustomInteraction_RunsTheHostsResult()
    {
        // Registered after the host's own services, CustomInteraction is the one the container
        // resolves for the single-service request.
        var host = factory.WithWebHostBuilder(b => b.ConfigureTestServices(s => s.AddTransient<IWsFederationSignInInteractionGenerator, CustomInteraction>()));

        var (context, _) = await Run(host.Services, SignIn, Alice);

        // The Location is exactly the URL that HandleCustomInteraction built, with the realm left
        // unescaped.
        Assert.Equal("/consent?realm=" + Realm, context.Response.Headers.Location.ToString());
    }

    [Theory]
    [InlineData(WsFederationCspLevel.One, "'unsafe-inline'")]
    [InlineData(WsFederationCspLevel.Two, "'sha256-orD0/VhH8hLqrLxKHD/HUEMdwqX6/0ve7c5hspX5VJ8='")]
    public async Task SignIn_Page_CarriesTheCspOfItsLevel(WsFederationCspLevel level, string scriptSource)
    {
        // Level One expects 'unsafe-inline' as the script source, and level Two expects a sha256
        // hash source.
        var host = factory.WithWebHostBuilder(b => b.ConfigureTestServices(s => s.AddSingleton(new WsFederationCspOptions { Level = level })));

        var (context, body) = await Run(host.Services, SignIn, Alice);

        Assert.Contains("<form action='" + Reply + "' method='post'>", body);
        // The sign-in page must not be cached. The same CSP value is also sent under the
        // X-Content-Security-Policy header.
        Assert.Equal("no-store", context.Response.Headers.CacheControl);
        Assert.Equal("default-src 'none'; script-src " + scriptSource, context.Response.Headers.ContentSecurityPolicy);
        Assert.Equal(context.Response.Headers.ContentSecurityPolicy, context.Response.Headers["X-Content-Security-Policy"]);
    }

    /// <summary>
    /// ProcessInteraction always answers Custom, so the redirect the test sees comes from
    /// HandleCustomInteraction. Its URL embeds the realm of the validated message.
    /// </summary>
    private class CustomInteraction : IWsFederationSignInInteractionGenerator
    {
        public Task<WsFederationInteractionResponse> ProcessInteraction(ValidatedWsFederationMessage request) =>
            Task.FromResult(WsFederationInteractionResponse.Custom());

        public Task<WsFederationCustomInteractionResult> HandleCustomInteraction(ValidatedWsFederationMessage request, HttpContext httpContext) =>
            Task.FromResult(new WsFederationCustomInteractionResult("/consent?realm=" + request.Message.Wtrealm));
    }
}
