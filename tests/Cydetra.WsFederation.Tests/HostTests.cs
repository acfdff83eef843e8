/*
 * These tests check the host's registered services one by one: the endpoint router, the
 * relying-party store, the token handler factory and the return-URL parser. Services are resolved
 * from the shared factory, inside a scope where a test needs one. The first test goes through real
 * HTTP with the factory's client. There, a /wsfed request ends in status 500 with a fixed text
 * while other pages are served. For that reason the endpoint tests elsewhere call the handler
 * directly.
 */
using System.Net;
using System.Threading.Tasks;
using Cydetra.WsFederation.Endpoints;
using Cydetra.WsFederation.Exceptions;
using Cydetra.WsFederation.Hosting;
using Cydetra.WsFederation.Services;
using Cydetra.WsFederation.Stores;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens.Saml;
using Microsoft.IdentityModel.Tokens.Saml2;
using Xunit;

namespace Cydetra.WsFederation.Tests;

public class HostTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    [Fact]
    public async Task Host_RefusesWsFedByTheLicenceCheck_AndServesOtherPaths()
    {
        var client = factory.CreateClient();

        var wsfed = await client.GetAsync("/wsfed?wa=wsignin1.0");
        // Through the full pipeline, the WS-Federation path answers with status 500 and this exact
        // body instead of a protocol response.
        Assert.Equal(HttpStatusCode.InternalServerError, wsfed.StatusCode);
        Assert.Equal("WS-Federation endpoint failed for unknown reason", await wsfed.Content.ReadAsStringAsync());

        // The failure is limited to /wsfed, since the login page still returns 200.
        var login = await client.GetAsync("/account/login?returnUrl=/");
        Assert.Equal(HttpStatusCode.OK, login.StatusCode);
    }

    [Fact]
    public void Router_MatchesTheEndpointPathIgnoringTrailingSlashAndCase()
    {
        using var scope = factory.Services.CreateScope();
        var router = scope.ServiceProvider.GetRequiredService<IWsFederationEndpointRouter>();
        // Builds a bare context that has only a Path and the scope's services. It returns the
        // handler the router picks, or null when no endpoint matches.
        IWsFederationEndpointHandler Find(string path) =>
            router.Find(new DefaultHttpContext { RequestServices = scope.ServiceProvider, Request = { Path = path } });

        // The path matches with or without a trailing slash and in any letter case. A path of
        // another page gives null.
        Assert.IsType<WsFederationEndpoint>(Find("/wsfed"));
        Assert.IsType<WsFederationEndpoint>(Find("/wsfed/"));
        Assert.IsType<WsFederationEndpoint>(Find("/WsFed"));
        Assert.Null(Find("/account/login"));
    }

    [Fact]
    public async Task RelyingPartyStore_FindsByRealm()
    {
        var store = factory.Services.GetRequiredService<IRelyingPartyStore>();

        Assert.Equal(EndpointRunner.Realm, (await store.FindRelyingPartyByRealm(EndpointRunner.Realm)).Realm);
        // An unknown realm yields null rather than an exception.
        Assert.Null(await store.FindRelyingPartyByRealm("urn:example:unknown"));
    }

    [Fact]
    public void TokenHandlerFactory_GivesTheHandlerOfEachSamlVersion()
    {
        var handlers = factory.Services.GetRequiredService<ISecurityTokenHandlerFactory>();

        // The handler is chosen by the SAML namespace. Any other token type throws
        // WsFederationUnknownTokenTypeException.
        Assert.IsType<SamlSecurityTokenHandler>(handlers.CreateHandler(SamlConstants.Namespace));
        Assert.IsType<Saml2SecurityTokenHandler>(handlers.CreateHandler(Saml2Constants.Namespace));
        Assert.Throws<WsFederationUnknownTokenTypeException>(() => handlers.CreateHandler("urn:example:jwt"));
    }

    [Fact]
    public void ReturnUrlParser_AcceptsOnlyLocalEndpointUrlsWithAQuery()
    {
        using var scope = factory.Services.CreateScope();
        var parser = scope.ServiceProvider.GetRequiredService<WsFederationBaseReturnUrlParser>();

        // Accepted: a local endpoint path with a query, written either as "/" or as "~/". Refused:
        // absolute URLs, protocol-relative URLs, a path starting with "/\", a path with no query,
        // and null.
        Assert.True(parser.IsValidReturnUrl("/wsfed?wa=wsignin1.0"));
        Assert.True(parser.IsValidReturnUrl("~/wsfed?wa=wsignin1.0"));
        Assert.False(parser.IsValidReturnUrl("https://evil.example.com/wsfed?wa=wsignin1.0"));
        Assert.False(parser.IsValidReturnUrl("//evil.example.com/wsfed?wa=wsignin1.0"));
        Assert.False(parser.IsValidReturnUrl("/\\evil.example.com/wsfed?wa=wsignin1.0"));
        Assert.False(parser.IsValidReturnUrl("/wsfed"));
        Assert.False(parser.IsValidReturnUrl(null));
    }
}
